/*
 * Activating this interactable begins its schedule and always reports success.
 */
namespace Assets.Code
{
    public class ScheduleInteractable : Interactable
    {
        public Schedule MySchedule;

        protected override bool _Activate(Player player)
        {
            MySchedule.Begin();
            return true;
        }
    }
}
