/// <summary>
/// Holds no state; its constructor only calls the base constructor.
/// </summary>
public class AvatarsConverter
{

	public AvatarsConverter() : base()
	{

	}
}
