/*
 * Each frame, the owner machine's height within m_vHeightRange becomes a clamped progress value.
 * That value drives both the shadow's scale, relative to its Awake scale, and its material
 * opacity.
 */
using UnityEngine;

public class UpdateEntityShadow : StateBehavior
{
	public Vector2 m_vHeightRange;
	public Vector2 m_vScaleRange;
	public Vector2 m_vOpacityRange;

	public Transform m_oShadow;
	public MeshRenderer m_oRenderer;

	Vector3 m_vInitialScale;
	Material m_oMaterial;

	protected override void Awake()
	{
		base.Awake();
		// Captured once, so each update scales from this base instead of compounding.
		m_oMaterial = m_oRenderer.material;
		m_vInitialScale = m_oShadow.localScale;
	}

	public override void update()
	{
		base.update();
		var fPercentage = UnityUtils.getPercentageProgressionClamp01(
							m_vHeightRange.x,
							m_vHeightRange.y,
							m_oOwnerMachine.transform.position.y);

		// scale
		var fScale = UnityUtils.applyPercentageProgressionToRange(fPercentage, m_vScaleRange.x, m_vScaleRange.y);
		m_oShadow.localScale = m_vInitialScale * fScale;

		// opacity
		var fOpacity = UnityUtils.applyPercentageProgressionToRange(fPercentage, m_vOpacityRange.x, m_vOpacityRange.y);
		m_oMaterial.setAlpha(fOpacity);
	}
}
