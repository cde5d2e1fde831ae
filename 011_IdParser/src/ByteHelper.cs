/// <summary>
/// Holds head and tail links to TreeNode objects and maps an integer to a fixed result through a
/// switch whose case results are constant expressions.
/// </summary>
internal sealed class ByteHelper
{
  internal TreeNode Head;
  internal TreeNode Tail;

  internal static int ComputeSlot(int a)
  {
    int num1 = a;
    // The argument minus a constant offset selects the case, so only a few specific inputs get
    // their own result, and every other input, including negative offsets, goes to the default.
    switch (num1 - (-248397671 - -310941553 + -571472456 ^ -508928618))
    {
      case 0:
        return (-(-623415661) ^ 677164136) + -225715476;
      case 3:
        return (~146266413 - 158365262) ^ -304631673;
      case 4:
        return (((-557906475 ^ -192620009) >> 1 ^ 657945521) >> 4) + -52603341;
      case 5:
        return (1200725748 - 494961832 - 705763909) << 1;
      case 11:
        return ~(-(-191537367 - -218313567) + 26776137);
      case 12:
        return -(~(656084010 + -656084267) >> 2);
      case 13:
        return -(7552) >> 7;
      case 14:
        return ~(157710462 + 219516806) + 377227280;
      case 17:
        return (52977237 ^ 380832979) + -362500730;
      case 18:
        return ~(120050185 + 150368725) ^ -270418916;
      case 19:
        return ~(~-897 >> 4);
      case 20:
        return ~-61;
      case 21:
        return (2020613248 >> 3 << 3 >> 5) - 63144225;
      case 22:
        return (~-601881302 + -348139246 ^ 242371733) + -23955304;
      default:
        return -164935451 ^ 164935450;
    }
  }
}
