namespace Shared.Source.Util
{
	/// <summary>
	/// A partner brand as the platform draws it; IBrandingHelper maps a BrandIdentifier to one.
	/// </summary>
	public interface IBrand
	{
	}
}
