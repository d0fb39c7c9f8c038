// Stand-in for namespaces the game only imports (DataStatistics, BrineVoGames): each holds one placeholder type.
namespace DataStatistics
{
    internal class Placeholder
    {
    }
}

namespace BrineVoGames
{
    internal class Placeholder
    {
    }
}
