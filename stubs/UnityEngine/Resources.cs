// Stand-in for the Unity engine's Resources: prefabs the host registered; a sound path gives a blank AudioClip.
namespace UnityEngine
{
	public sealed class Resources
	{
		public static Object Load(string path)
		{
			GameObject prefab;
			if (Engine.s_prefabs.TryGetValue(path, out prefab) && !Object.IsNull(prefab)) return prefab;
			if (!IsSound(path)) return null;
			AudioClip clip = new AudioClip();
			clip.name = path.Substring(path.LastIndexOf('/') + 1);
			return clip;
		}

		static bool IsSound(string path)
		{
			string p = path.ToLowerInvariant();
			return p.Contains("sound") || p.Contains("audio") || p.Contains("music")
				|| p.EndsWith(".wav") || p.EndsWith(".mp3") || p.EndsWith(".ogg") || p.EndsWith(".aif") || p.EndsWith(".aiff");
		}
	}
}
