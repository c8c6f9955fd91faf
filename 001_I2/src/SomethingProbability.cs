/// <summary>
/// Base for weighted entries: m_fWeight is the input, 1 by default, and normalizeProbabilities
/// fills m_fProbability from it.
/// </summary>
public class SomethingProbability {
    public float m_fProbability;
    public float m_fWeight = 1;

}
