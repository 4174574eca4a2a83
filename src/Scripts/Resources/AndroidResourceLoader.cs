/*
 * Builds an AlternativeResourceLoader from a filesystem loader over the persistent path and a
 * Unity resource loader over the resource path.
 */
using DataBaseLib;

namespace GameLogic {
	// combine stream assets and persistent data
	public class AndroidResourceLoader: AlternativeResourceLoader {
		public AndroidResourceLoader(string persistentPath, string resourcePath, LogMessager logMessager)
			:base(new  SystemResourceLoader(persistentPath), new UnityResourceLoader(resourcePath, logMessager))
		{
		}
	}
}
