// Stand-in for the PathologicalGames (PoolManager) namespace. The game imports it but calls none of its
// members, so only the namespace is declared, through its pool registry with no pools.
namespace PathologicalGames
{
    public static class PoolManager
    {
    }
}
