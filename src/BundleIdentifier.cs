// The build's settings (written by the build): the application id and its version.
// An id ending in "hd" marks the tablet (HD) build.
public class BundleIdentifier
{
	public const string Id = "com.example.platformer";
	public const string Version = "1.6.125";
}
