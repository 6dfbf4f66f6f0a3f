/*
 * Holds one global static flag, NeedUpdate, readable and writable anywhere.
 */
namespace IslandGeneration
{
	public static class foamCamera
	{
		public static bool NeedUpdate;
	}
}
