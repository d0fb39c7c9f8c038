// Stand-in for namespaces the game only imports (DataStatistics, BrineVoGames).
namespace DataStatistics
{
}

namespace BrineVoGames
{
}
