// Stand-in for Steamworks.NET: the game names the namespace and calls nothing of it.
namespace Steamworks
{
    class Placeholder { }
}
