/*
 * Maps a smashy index to its store item id, which is that smashy's name.
 */
namespace Soomla.Store.Example {

	public class SmashyAssets {

		public static string product(int smashy) {
			return GameManager.smashies[smashy];
		}
	}
}
