namespace GameState
{
    /// <summary>
    /// Shown over the HUD when the player dies; the HUD's rewind and restart stay usable under it,
    /// and either one hides it.
    /// </summary>
    public class UIGameOverPopup : UIPopup
    {
        public string _motherMessageLocId;
        public UIMotherMessagePopup.Emote _motherMessageEmote;
        public string _motherMessageOkLocId;
        public UIMotherMessagePopup.Emote _motherMessageOkEmote;

        public void OnDeath(MapBehaviour.DeathType deathType)
        {
            Show();
        }

        /// <summary>
        /// Asking the mother for help after dying gets her game over message instead.
        /// </summary>
        public void ShowMotherMessage()
        {
            UIManager._instance._motherMessagePopup.QueueMessage(_motherMessageLocId, _motherMessageEmote, _motherMessageOkLocId, _motherMessageOkEmote, true, null);
        }
    }
}
