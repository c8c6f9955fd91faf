using UnityEngine;

/// <summary>
/// A player timed event whose Awake and play are empty, so no base behaviour runs.
/// </summary>
public class SetPlayerIdleRotation : PlayerTimedEvent {
    public FENVERIXTransform m_oTarget;

    public SetPlayerIdleRotation ( ) {
    }

    protected override void Awake( ) {
    }

    public override void play( ) {
    }
}
