// The game's services namespace: NotificationSchedulerBehaviour imports it, and none of its types
// are in the first commit.
namespace GameState.Services
{
}
