/*
 * Runs as a timed event that fills the match's four player slots for the current game mode and
 * then moves the enclosing state machine to that mode's global state. In story mode, names and
 * avatars come from the story manager, and slots below the input player count become humans. Story
 * mode also caps input at two players. Tournament mode only switches state. Other modes read each
 * team slot's assigned player index, mark joined players as humans and the rest as CPU, and go to
 * the demo state when no input players are counted. Each slot's name is also sent to the score
 * report.
 */
using UnityEngine;

public class CheckJoinedPlayers : TimedEvent {

    public MachineState m_oTargetStateNormal;
    public MachineState m_oTargetStateDemo;
    public MachineState m_oTargetStateTournament;
    public MachineState m_oTargetStateStory;

    public CheckJoinedPlayers() { }

    public override void play() {
        base.play();

        StateMachine machine = UnityUtils.getComponentInParents<StateMachine>(transform, true);

        if (SceneSingleton<GameCommon>.Instance.IsStoryMode()) {

            string[] avatarNames = SceneSingleton<StoryManager>.Instance.GetPlayingAvatars();

            for(int i = 0; i < avatarNames.Length; i++) {
                // Avatar position i maps to team i / 2 and slot i % 2, so i = 0 and 1 fill the
                // left team and i = 2 and 3 the right; for example, i = 3 gives the right team,
                // slot 1.
                int teamIndex = i / 2;
                int playerIndex = i % 2;

                PlayerEntity player = teamIndex == 0 ? StateMachineSingleton<MatchManager>.Instance.m_aoTeamLeft[playerIndex] : StateMachineSingleton<MatchManager>.Instance.m_aoTeamRight[playerIndex];

                player.PlayerName = SceneSingleton<StoryManager>.Instance.GetAvatarName(avatarNames[i]);
                player.GetComponent<Avatar>().LoadStoryAvatar(avatarNames[i]);               

                SceneSingleton<ScoreReport>.Instance.SetPlayerName(i, player.PlayerName);

                // Positions below the input player count get the Players team and player index i
                // before initialization; the others are initialized with whatever team and index
                // they already hold.
                if (i < SceneSingleton<RewiredManager>.Instance.GetPlayerCount()) {
                    player.m_iTeam = eTeam.Players;
                    player.m_iPlayerIndex = i;
                    player.initializePlayerOrAI();
                } else {
                    player.initializePlayerOrAI();
                }
            }

            // Left team slot 1 gets the partner difficulty adjustment only after every slot has
            // been initialized.
            SceneSingleton<AITierManager>.Instance.ApplyPartnerDifficulty(StateMachineSingleton<MatchManager>.Instance.m_aoTeamLeft[1]);
            SceneSingleton<RewiredManager>.Instance.SetMaxPlayers(2);
            machine.changeGlobalState(m_oTargetStateStory);
        } else if (SceneSingleton<GameCommon>.Instance.IsTournament()) {


            machine.changeGlobalState(m_oTargetStateTournament);
        } else {


        
            // When no input players are counted, slot setup is skipped entirely and the demo state
            // is chosen.
            if (SceneSingleton<RewiredManager>.Instance.GetPlayerCount() > 0) {
                

                for (int i = 0; i < 2; i++) {
                    for (int j = 0; j < 2; j++) {
                        // GetPlayer(i, j) turns team i and slot j into a player index, which then
                        // keys the avatar name, the avatar data and the joined check.
                        int playerIndex = SceneSingleton<GameCommon>.Instance.GetPlayer(i, j);
                        PlayerEntity player = i == 0 ? StateMachineSingleton<MatchManager>.Instance.m_aoTeamLeft[j] : StateMachineSingleton<MatchManager>.Instance.m_aoTeamRight[j];
                        string playerName = SceneSingleton<GameCommon>.Instance.GetAvatarName(playerIndex);
                        player.PlayerName = playerName;
                        if (SceneSingleton<RewiredManager>.Instance.IsPlayerJoined(playerIndex)) {
                            player.m_iTeam = eTeam.Players;
                            player.m_iPlayerIndex = playerIndex;
                            player.initializePlayerOrAI();

                            // (j + 1) % 2 picks the other slot of the same team: j = 0 gives 1 and
                            // j = 1 gives 0, so the teammate of a joined human gets the partner
                            // difficulty.
                            int partnerIndex = (j + 1) % 2;
                            PlayerEntity partner = i == 0 ? StateMachineSingleton<MatchManager>.Instance.m_aoTeamLeft[partnerIndex] : StateMachineSingleton<MatchManager>.Instance.m_aoTeamRight[partnerIndex];

                            SceneSingleton<AITierManager>.Instance.ApplyPartnerDifficulty(partner);
                        } else {
                            // Only the score report name gets the CPU suffix; PlayerName on the
                            // entity was already set without it.
                            playerName += " CPU";
                        }
                        player.GetComponent<Avatar>().SetAvatarData(SceneSingleton<GameCommon>.Instance.GetAvatar(playerIndex), false);

                        // Score report slots run 0 to 3 as team * 2 + slot (right team slot 1 is
                        // 3), the same order the story branch uses.
                        int slotIndex = i * 2 + j;
                        SceneSingleton<ScoreReport>.Instance.SetPlayerName(slotIndex, playerName);

                    }
                }

                machine.changeGlobalState(m_oTargetStateNormal);
            } else {
                machine.changeGlobalState(m_oTargetStateDemo);
            }

            // Runs after both the normal and the demo branch; the flag is true only in quick
            // match.
            SceneSingleton<ScoreReport>.Instance.ShowMatchesAndStreaks(SceneSingleton<GameCommon>.Instance.m_iMode == eGameMode.QuickMatch);
        }



    }



}
