/// <summary>
/// Version number parts held as compile-time string constants.
/// </summary>
internal static class AssemblyVersion
{
	public const string MAJOR_VERSION = "3";
	public const string MINOR_VERSION = "3";
	public const string REVISION_VERSION = "242";
	public const string RELEASE_TYPE = "";
}
