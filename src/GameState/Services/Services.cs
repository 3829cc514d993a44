// The game's services namespace, which NotificationSchedulerBehaviour imports.
namespace GameState.Services
{
}
