using UnityEngine;

public static class ParabolaUtils
{
	//  _fPeriod: in seconds
	//  _fFrictionMass: Air friction proportional to speed, Vair friction  = -_fFrictionMass*Speed
	public static void getTrajectory( ref Vector3[] _aoPoints, float _fPeriod, Vector3 _vOrigin, Vector3 _vInitialVelocity, float _fGravity, Vector3 _vWind, float _fFrictionMass )
	{
		_aoPoints[ 0 ] = _vOrigin;
		for ( int i = 0; i < _aoPoints.Length - 1; i++ )
		{
			_aoPoints[ i + 1 ] = updateStep( _aoPoints[ i ], ref _vInitialVelocity, _fPeriod, _fGravity, _vWind, _fFrictionMass );
		}
	}

	public static void plotTrajectory( Vector3[] _avPoints, Color _oColor, float _fTime )
	{
		for ( int i = 1; i < _avPoints.Length; i++ )
		{
			Debug.DrawLine( _avPoints[ i - 1 ], _avPoints[ i ], _oColor, _fTime );
		}
	}

	public static Vector3 getInitialVelocity( Vector3 _vOrigin, Vector3 _vTarget, float fTime, float _fGravity, Vector3 _vWind, float _fMass, float _fFriction, float _fFrictionMass )
	{
		Vector3 fG = Vector3.zero;
		fG.y += _fGravity;                                      // add gravity
		fG += _vWind * _fFrictionMass;                          // add wind

        float fTermX = Mathf.Exp( -_fFrictionMass * fTime ) - 1;
        Vector3 vTermAX = ( fG * _fMass * ( _fMass * fTermX / _fFriction + fTime ) / _fFriction );
        float fTermVX = _fMass * fTermX / _fFriction;

        Vector3 vInitialVelocity = ( vTermAX + _vOrigin - _vTarget ) / fTermVX;
		return vInitialVelocity;
	}

	//  _fSpeed: Fixed speed of the ball
	//  _iMaxTries: Max number of times we will try increase time until reaching the target, to fix the speed of the ball
	public static Vector3 getInitialVelocity( Vector3 _vOrigin, Vector3 _vTarget, float _fSpeed, float _fGravity, Vector3 _vWind, float _fMass, float _fFriction, float _fFrictionMass, int _iMaxTries )
	{
		float fTime = 0.1f;
		Vector3 vSpeed = Vector3.zero;
		float fPreviousSpeed = float.PositiveInfinity;
		for ( int i = 0; i < _iMaxTries; i++ )
		{
			vSpeed = getInitialVelocity( _vOrigin, _vTarget, fTime, _fGravity, _vWind, _fMass, _fFriction, _fFrictionMass );

			float fSpeedMag = vSpeed.magnitude;
			fTime += 0.05f;
                
			if ( fSpeedMag < _fSpeed || fSpeedMag > fPreviousSpeed ) // we got it, or we passed the target, return the initial velocity
			{
				return vSpeed;
			}
			fPreviousSpeed = fSpeedMag;
		}

		return vSpeed;
	}

	//  Method to update Position, and velocity for a ball shoot using Euler's method
	public static Vector3 updateStep( Vector3 _vOrigin, ref Vector3 _vVelocity, float dt, float _fGravity, Vector3 _vWind, float _fFrictionMass )
	{
		//  Build and apply forces
		Vector3 fGravity = new Vector3( 0f, _fGravity, 0f );
		_vVelocity += ( ( fGravity - _fFrictionMass * ( _vVelocity - _vWind ) ) * dt );

		//  update position
		return _vOrigin + _vVelocity * dt;
	}
}
