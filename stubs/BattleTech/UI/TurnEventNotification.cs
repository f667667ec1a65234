// Stand-in for the combat turn banner: the game's own banners say whose turn it is; a shown banner's text is kept.
using System.Runtime.CompilerServices;
using UnityEngine;

namespace BattleTech.UI
{
    public class TurnEventNotification
    {
        public bool isFriendlyTurnSuppressed;
        public bool isEnemyTurnSuppressed;
        public CombatGameState Combat;
        public Color FriendlyHexColor;
        public Color EnemyHexColor;
        public string ShownText;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ShowFriendlyTeamNotify(Team team)
        {
            ShowTeamNotification(team, FriendlyHexColor, "Friendly turn", AudioEventList_ui.ui_enemy_activate);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ShowEnemyTeamNotify(Team team)
        {
            ShowTeamNotification(team, EnemyHexColor, "Enemy turn", AudioEventList_ui.ui_enemy_activate);
        }

        private void ShowTeamNotification(Team team, Color color, string text, AudioEventList_ui audioEvent)
        {
            ShownText = text;
        }
    }
}
