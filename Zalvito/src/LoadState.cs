/*
 * Names the load lifecycle states; Error alone is negative, below Unload.
 */
namespace Zalvito
{
  public enum LoadState
  {
    Unload = 0,
    Loading = 1,
    Loaded = 2,
    Error = -1
  }
}
