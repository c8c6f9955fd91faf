/*
 * Simulates a ball with gravity on y and linear drag toward a wind velocity, using acceleration =
 * gravity - (friction/mass)(v - wind). It can solve in closed form for the launch speed that
 * reaches a target in a given time. It steps the ball on each fixed update, either by
 * semi-implicit Euler or by evaluating the closed form at the elapsed shot time, and sphere-casts
 * each step against scene collisions. It can also record a predicted path that leaves the ball
 * where it started.
 */
using UnityEngine;

public class ParabolaCalculator : MonoBehaviour 
{
	public float gravity = -9.8f;
	public float radius = 0.15f;
	public float mass = 2.0f;
	public float friction = 1.0f;
	[HideInInspector]	public Vector3 m_vWind;
	[HideInInspector]	public float m_fFrictionMass;

	public bool highPrecision;

	[HideInInspector]	public Vector3 m_vSpeed = Vector3.zero;

	Vector3 m_vInitPos;
	Vector3 m_vShotSpeed;
	int predictionSteps;

	[HideInInspector] public Vector3[] m_avPredictedTrajectory;
	[HideInInspector] public Vector3 m_vInitialDirection;

	float m_fShotTime;

	void Awake()
	{
		// Drag coefficient k = friction / mass, for example 1.0 / 2.0 = 0.5. getInitialSpeed and
		// the high-precision path use friction and mass directly, so they match the Euler path
		// only while m_fFrictionMass keeps this value.
		m_fFrictionMass = friction / mass;
	}

	/// <summary>
	/// Sizes the prediction buffer. makePrediction writes exactly this many points, one per 0.05 s
	/// step, so 20 steps cover 1 s. The buffer stays null until this is called.
	/// </summary>
	public void setPredictionSteps(int _i)
	{
		predictionSteps = _i;
		m_avPredictedTrajectory = new Vector3[_i];
	}

	public void reset(Vector3 vInitialPos)
	{
		m_vSpeed = Vector3.zero;
		m_vInitPos = vInitialPos;
		transform.position = m_vInitPos;
	}

	public void setShotProperties(Vector3 _vInitialSpeed, Vector3 _vWind)
	{
		m_vInitPos = transform.position;
		m_vShotSpeed = _vInitialSpeed;
		m_vSpeed = _vInitialSpeed;
		m_vWind =_vWind;
	}

	/// <summary>
	/// The prediction runs first because it ends by zeroing the speed. setShotProperties afterwards
	/// restores the real launch state, and the shot clock restarts at 0.
	/// </summary>
	public void shot(Vector3 vInitialSpeed, Vector3 vWind, bool bMakePrediction)
	{
		if(bMakePrediction)
			makePrediction(vInitialSpeed, vWind, 2);
		setShotProperties(vInitialSpeed, vWind);

		m_fShotTime = 0f;
	}

	public void shot(Vector3 vTarget, float fTime, Vector3 vWind, bool bMakePrediction)
	{
		// Stores the wind and start position before getInitialSpeed reads them.
		setShotProperties(Vector3.zero, vWind);
		Vector3 vInitialSpeed = getInitialSpeed(vTarget, fTime);
		shot(vInitialSpeed, vWind, bMakePrediction);   
	}

	/// <summary>
	/// Solves x(t) = x0 + (A/k + W)(t + (e^(-kt) - 1)/k) - v0(e^(-kt) - 1)/k for v0, where A is
	/// gravity and k the drag coefficient. fTime and friction must be nonzero, or the denominators
	/// become zero.
	/// </summary>
	public Vector3 getInitialSpeed(Vector3 vTarget, float fTime)
	{
		//aX = F/m = Ax - (K.Dx/m) = Ax - (K/m).(X - Wx)
		
		Vector3 vFriction = Vector3.zero;
		vFriction.y += gravity;
		vFriction += m_vWind*m_fFrictionMass;
		//ax é função de Ax e Wx
		
		float fTermX = Mathf.Exp(-m_fFrictionMass*fTime)-1.0f;
		
		//X = m²(Ax-g)(e^(-k.(t-t0)/m) - 1)/ K + m(Ax - g)(t-t0)/K + Xo
		
		Vector3 vTermAX = vFriction*mass*(mass*fTermX/friction + fTime)/friction;
		
		// multiple (t-t0)
		
		float fTermVX = mass*fTermX/friction;
		
		Vector3 vInitSpeed = (vTermAX + transform.position - vTarget)/fTermVX;
		
		return vInitSpeed;
	}
	
	public Vector3[] getPredictedTrajectoryPoints()
	{
		return m_avPredictedTrajectory;
	}
	
	/// <summary>
	/// Plays the shot ahead in 0.05 s steps from the current position, storing each step's end
	/// point or sphere-cast contact point; stepping continues after a hit. Afterwards it puts the
	/// ball back at its start with zero speed.
	/// </summary>
	public void makePrediction(Vector3 vInitialSpeed, Vector3 vWind, float _fTime)
	{
		Vector3 originalPosition = transform.position;
		setShotProperties(vInitialSpeed, Vector3.zero);
		shot(vInitialSpeed, vWind, false);
		RaycastHit info;
		for (int i=0; i<predictionSteps; i++)
		{
			if(updatePhysicsStep(0.05f, out info, true))
			{
				//end of prediction
			}
			m_avPredictedTrajectory[i] = info.point;
		}

		transform.position = originalPosition;
		reset(m_vInitPos);
		return ;
	}

	/// <summary>
	/// Drag-free projectile formula from m_vInitPos using the current m_vSpeed. With zero speed and
	/// gravity -9.8, one second gives a 4.9 drop.
	/// </summary>
	public Vector3 getPositionAtTime(float fTime)
	{
		Vector3 vGravity = Vector3.zero;
		vGravity.y = gravity;
		return m_vInitPos + m_vSpeed*fTime + 0.5f*vGravity*fTime*fTime;
	}

	public virtual void updatePredictionStep(float dt)
	{
		updateBallStep(dt);
	}

	/// <summary>
	/// Semi-implicit Euler: the speed is updated first, and the position then moves with the new
	/// speed.
	/// </summary>
	public virtual void updateBallStep(float dt)
	{		
		Vector3 vFriction = new Vector3(0f, gravity, 0f);		
		m_vSpeed += (vFriction - m_fFrictionMass*(m_vSpeed - m_vWind))*dt;

		transform.position = transform.position + m_vSpeed*dt;
    }
	
	/// <summary>
	/// Evaluates the closed-form drag solution at the absolute shot time from m_vInitPos and
	/// m_vShotSpeed, so the step size does not accumulate error.
	/// </summary>
	public virtual void updateBallHighPrecisionAt(float _fTime)
    {
		Vector3 vFriction = new Vector3(0, gravity, 0);

		//aX = F/m = Ax - (K.Dx/m) = Ax - (K/m).(X - Wx)

		vFriction += m_vWind*m_fFrictionMass;
		//ax é função de Ax e Wx

		float fTermX = Mathf.Exp(-m_fFrictionMass*_fTime)-1.0f;

		//X = m²(Ax-g)(e^(-k.(t-t0)/m) - 1)/ K + m(Ax - g)(t-t0)/K + Xo

		Vector3 vTermAX = vFriction*mass*(mass*fTermX/friction + _fTime)/friction;

		// multiple (t-t0)

		float fTermVX = mass*fTermX/friction;

		transform.position = vTermAX + m_vInitPos - m_vShotSpeed*fTermVX;   
	}
      	
	void ballHit(RaycastHit info, Vector3 hitDirection)
	{		
	}

	/// <summary>
	/// Advances the shot clock by dt, moves the ball, then sphere-casts from the old position to
	/// the new one. It returns false on a scene hit, with info at the contact, and otherwise
	/// returns true with info.point set to the new position. On a hit, the ball is not moved back.
	/// </summary>
	bool updatePhysicsStep(float dt, out RaycastHit info, bool _bPrediction)
	{
		m_fShotTime += dt;
		Vector3 oldPosition = transform.position;

		// High precision takes priority over the prediction flag. updatePredictionStep defaults to
		// the Euler step but can be overridden.
		if(highPrecision)
		{
			updateBallHighPrecisionAt(m_fShotTime);
		}
		else if(_bPrediction)
		{
			updatePredictionStep(dt);
		}
		else
		{
			updateBallStep(dt);
		}			

		Vector3 colliderVector = transform.position -  oldPosition;

		if (Physics.SphereCast(oldPosition, radius, colliderVector.normalized, out info, colliderVector.magnitude, LayerManager.sceneCollisions))
		{
			ballHit(info, colliderVector.normalized);
			return false;
		}
		else
		{
			info.point = transform.position;
		}

		return true;	
	}

	public bool fixedUpdate()
	{
		RaycastHit info;
		return updatePhysicsStep(Time.fixedDeltaTime, out info, false);
	}

	public Vector3 getInitialSpeed(Vector3 vTarget, Vector3 vImpactDirection, float fTime)
	{
		//aX = F/m = Ax - (K.Dx/m) = Ax - (K/m).(X - Wx)
		
		Vector3 vFriction = Vector3.zero;
		vFriction.y += gravity;
		vFriction += m_vWind*m_fFrictionMass;
		//ax é função de Ax e Wx
		
		float fTermX = Mathf.Exp(-m_fFrictionMass*fTime)-1.0f;
		
		//X = m²(Ax-g)(e^(-k.(t-t0)/m) - 1)/ K + m(Ax - g)(t-t0)/K + Xo
		
		Vector3 vTermAX = vFriction*mass*(mass*fTermX/friction + fTime)/friction;
		
		// multiple (t-t0)
		
		float fTermVX = mass*fTermX/friction;
		
		Vector3 vInitSpeed = (vTermAX + transform.position - vTarget)/fTermVX;
		
		return vInitSpeed;
	}
}
