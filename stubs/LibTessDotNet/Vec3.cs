// Stand-in for LibTessDotNet's vector type, which the game's copy of its types names.
namespace LibTessDotNet
{
	public struct Vec3 {}
}
