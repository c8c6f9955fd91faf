/*
 * Runs the versus screen before each tournament match. On activation it works out which of the
 * four match slots belong to human-controlled tournament teams. Each frame it then either seats a
 * newly joined controller in a free human slot or handles input from seated controllers. Seated
 * controllers move between slots with left and right, confirm a human slot with submit, unconfirm
 * or leave with cancel, and toggle a custom control remap once confirmed. When every human slot is
 * confirmed and no remap is running, submit binds controllers to the match players and changes
 * state.
 */
using UnityEngine;
using System.Collections.Generic;

public class TournamentVSBehavior : StateBehavior {

    // Transition
    public MachineState m_nextState;

    /// <summary>
    /// Number of human slots in the current match; joining stops once this many controllers are
    /// seated.
    /// </summary>
    private int m_neededPlayerCount;
    private int m_joinedPlayerCount;
    /// <summary>
    /// Index of the match about to be played, equal to the count of recorded results; e.g. two
    /// results give match 2.
    /// </summary>
    private int m_currentMatchIndex;

    // Team
    private bool[] m_isHuman = new bool[4];

    // Controller
    private int[] m_slotInController = new int[4];
    /// <summary>
    /// Controllers standing on each slot, the inverse of the per-controller slot array; an
    /// unconfirmed slot can hold several, and Next uses the first entry.
    /// </summary>
    private List<int>[] m_controllersInSlot = new List<int>[4];
    /// <summary>
    /// Per slot, the controller that confirmed it, or -1 while unconfirmed.
    /// </summary>
    private int[] m_confirmedSlots = new int[4];

    // Remapper
    private ControlRemapper[] m_remappers = new ControlRemapper[4];

    /// <summary>
    /// Resets slot and confirmation data to -1, hides every slot indicator and custom-control
    /// marker, and creates a fresh remapper per controller before PrepareNextMatch sets up the
    /// human slots.
    /// </summary>
    public override void activate() {
        base.activate();
        m_currentMatchIndex = SceneSingleton<GameCommon>.Instance.GetTournamentResults().Count;
        SceneSingleton<TournamentUI>.Instance.SetVSVisible(true);
        SceneSingleton<TournamentUI>.Instance.ShowVSContinueButton(false);
        for (int i = 0; i < 4; i++) {
            m_slotInController[i] = -1;
            m_confirmedSlots[i] = -1;
            for (int j = 0; j < 4; j++) {
                SceneSingleton<TournamentUI>.Instance.SetControllerInSlot(i,j, false);
            }
            m_remappers[i] = new ControlRemapper();
            m_remappers[i].SetGameMode(eGameMode.Tournament);
            SceneSingleton<TournamentUI>.Instance.m_customControllers[i].SetActive(false);
        }

        PrepareNextMatch();
    }

    public override void deactivate() {
        base.deactivate();
        SceneSingleton<TournamentUI>.Instance.SetVSVisible(false);
    }

    public override void update() {
        base.update();

        // A player count above the seated count means a controller has just joined; it goes to the
        // first human slot without a controller.
        if (SceneSingleton<RewiredManager>.Instance.GetPlayerCount() > m_joinedPlayerCount) {
            // Player is joining
            int playerIndex = SceneSingleton<RewiredManager>.Instance.GetJoiningPlayerIndex();
            int slot = GetFirstAvailableSlot();
            m_controllersInSlot[slot].Add(playerIndex);
            m_slotInController[playerIndex] = slot;
            SceneSingleton<TournamentUI>.Instance.SetControllerInSlot(playerIndex, slot, true);
            m_joinedPlayerCount++;
            // Once every human slot has a controller, no more joins are accepted until someone
            // leaves.
            if (m_joinedPlayerCount == m_neededPlayerCount) {
                // Stop subscribing players
                SceneSingleton<RewiredManager>.Instance.AllowPlayerJoining(false);
            }
        } else {
            // Player is playing
            bool canFinishVSScreen = true;
            bool isRemapping = false;
            // Check player confirmed all slots
            for(int i=0; i < 4; i++) {
                // The screen can finish only when every human slot is confirmed; AI slots never
                // need confirmation.
                if(m_isHuman[i] && m_confirmedSlots[i] == -1) {
                    canFinishVSScreen = false;
                    break;
                }
            }

            // Test if some player is remapping
            for(int i=0; i < m_slotInController.Length; i++) {
                // Remappers are indexed by controller, so this scans every controller's remapper,
                // seated or not.
                if (m_remappers[i].IsRemapping()) {
                    isRemapping = true;
                    break;
                }
            }

            for (int i=0; i< m_slotInController.Length; i++) {
                // Controllers not seated in any slot are skipped.
                if (m_slotInController[i] == -1) {
                    continue;
                }
                int slot = m_slotInController[i];
                // While a remap runs, the remapper consumes this controller's input and no other
                // action is handled for it.
                if (m_remappers[i].IsRemapping()) {
                    m_remappers[i].Update();
                } else if (SceneSingleton<RewiredManager>.Instance.GetActionDown(i, "UICancel")) {
                    // Player want to leave the team
                    if (m_confirmedSlots[slot] == i) {
                        // Unconfirm choice
                        m_confirmedSlots[slot] = -1;
                        // A confirmed controller pressing cancel only gives up its confirmation,
                        // hiding the continue button and the custom-control marker.
                        SceneSingleton<TournamentUI>.Instance.ShowVSContinueButton(false);
                        SceneSingleton<TournamentUI>.Instance.SetPlayerConfirmed(i, slot, false);
                        canFinishVSScreen = false;
                        SceneSingleton<TournamentUI>.Instance.m_customControllers[slot].SetActive(false);
                    } else {
                        // Unsuscribe
                        m_joinedPlayerCount--;
                        // An unconfirmed controller pressing cancel leaves entirely, which frees
                        // room in a human slot, so joining is enabled again.
                        SceneSingleton<RewiredManager>.Instance.PlayerLeaves(i);
                        SceneSingleton<RewiredManager>.Instance.AllowPlayerJoining(true);
                        SceneSingleton<TournamentUI>.Instance.SetControllerInSlot(i, slot, false);
                        m_slotInController[i] = -1;
                        m_controllersInSlot[slot].Remove(i);
                    }
                } else if (m_confirmedSlots[slot] != i && SceneSingleton<RewiredManager>.Instance.GetActionDown(i, "UILeft")) {
                    // Move positions
                    m_controllersInSlot[slot].Remove(i);
                    SceneSingleton<TournamentUI>.Instance.SetControllerInSlot(i, slot, false);
                    // Adding 4 before the modulo keeps the result non-negative, so moving left
                    // from slot 0 wraps to slot 3.
                    int newSlot = (slot - 1 + 4) % 4;
                    m_controllersInSlot[newSlot].Add(i);
                    m_slotInController[i] = newSlot;
                    // The extra flag is true only when the new slot is human and still
                    // unconfirmed.
                    SceneSingleton<TournamentUI>.Instance.SetControllerInSlot(i, newSlot, true, m_isHuman[newSlot] && m_confirmedSlots[newSlot] == -1);
                } else if (m_confirmedSlots[slot] != i && SceneSingleton<RewiredManager>.Instance.GetActionDown(i, "UIRight")) {
                    // Move positions
                    m_controllersInSlot[slot].Remove(i);
                    SceneSingleton<TournamentUI>.Instance.SetControllerInSlot(i, slot, false);
                    // Moving right from slot 3 wraps to slot 0.
                    int newSlot = (slot + 1) % 4;
                    m_controllersInSlot[newSlot].Add(i);
                    m_slotInController[i] = newSlot;
                    SceneSingleton<TournamentUI>.Instance.SetControllerInSlot(i, newSlot, true, m_isHuman[newSlot] && m_confirmedSlots[newSlot] == -1);
                } else if(SceneSingleton<RewiredManager>.Instance.GetActionDown(i, "UISubmit")) {
                    // Once all human slots are confirmed and nobody is remapping, submit from any
                    // seated controller finishes the screen; otherwise it confirms this
                    // controller's own slot if that slot is human and open.
                    if(canFinishVSScreen && !isRemapping) {
                        // Change state
                        Next();
                    } else if (m_isHuman[slot] && m_confirmedSlots[slot] == -1) {
                        // Confirm
                        m_confirmedSlots[slot] = i;
                        SceneSingleton<TournamentUI>.Instance.SetPlayerConfirmed(i, slot, true);
                        // Maps the match slot to its tournament slot: slot / 2 picks the team in
                        // the match, slot % 2 the member; e.g. slot 3 gives the second team's
                        // index * 2 + 1.
                        int controllerSlot = SceneSingleton<GameCommon>.Instance.GetTournamentTeamSlot(SceneSingleton<GameCommon>.Instance.GetTeamInMatch(m_currentMatchIndex, slot / 2) * 2 + slot % 2);
                        m_remappers[i].Setup(i, eGameMode.Tournament, SceneSingleton<TournamentUI>.Instance.m_remapScreens[slot], SceneSingleton<TournamentUI>.Instance.m_remapTexts[slot], SceneSingleton<TournamentUI>.Instance.m_customControllers[slot], controllerSlot);
                        // Personalized control indicator
                        if (m_remappers[i].IsControlRemapped()) {
                            // Shows the custom-control marker when this controller already has a
                            // remap after Setup.
                            SceneSingleton<TournamentUI>.Instance.m_customControllers[slot].SetActive(true);
                        }
                    }
                } else if(m_confirmedSlots[slot] == i && SceneSingleton<RewiredManager>.Instance.GetActionDown(i, "UIRandom")) {
                    // Disable control remap
                    if (m_remappers[i].IsControlRemapped()) {
                        // UIRandom toggles the remap: an existing one is cleared, otherwise a new
                        // remap starts, and a successful start marks remapping for the rest of
                        // this frame.
                        m_remappers[i].ResetRemap();
                    } else {
                        // Remap
                        if(m_remappers[i].Start()) {
                            isRemapping = true;
                        }
                    }
                }
            }
            // The continue button follows the confirmation state, including any unconfirm made
            // this frame.
            SceneSingleton<TournamentUI>.Instance.ShowVSContinueButton(canFinishVSScreen);
        }
    }

    private int GetFirstAvailableSlot() {
        for (int i = 0; i < m_isHuman.Length; i++) {
            // Only human slots with no controller yet are offered, so AI slots never receive a
            // joining controller.
            if (m_isHuman[i] && m_controllersInSlot[i].Count == 0) {
                return i;
            }
        }
        Debug.LogWarning("GetFirstAvailableSlot: Should not reach this point");
        // Falls back to slot 0 after logging when no human slot is free.
        return 0;
    }

    // Recalculate current match players
    private void PrepareNextMatch() {
        // Index 0 holds the team on slots 0 and 1, which map to the left side; index 1 holds slots
        // 2 and 3 on the right.
        int[] teamIndex = new int[2];
        teamIndex[0] = SceneSingleton<GameCommon>.Instance.GetTeamInMatch(m_currentMatchIndex, 0);
        teamIndex[1] = SceneSingleton<GameCommon>.Instance.GetTeamInMatch(m_currentMatchIndex, 1);
        m_neededPlayerCount = 0;
        m_joinedPlayerCount = 0;
        // Reset control data
        SceneSingleton<RewiredManager>.Instance.ResetPlayingPlayers();
        // Set difficulty
        float difficulty = SceneSingleton<GameCommon>.Instance.GetAIDifficulty() + SceneSingleton<GameCommon>.Instance.GetTournamentRound() * 7.5f;
        // Difficulty grows by 7.5 per tournament round on top of the base setting; e.g. base 50 in
        // round 2 gives 65, applied to every AI.
        SceneSingleton<AITierManager>.Instance.applyDifficultyToAll(difficulty);

        for (int slot = 0; slot< 4; slot++) {
            int halfIndex = slot / 2;
            int teamMember = slot % 2;
            //The team is human is there are free human slots
            int tournamentSlot = SceneSingleton<GameCommon>.Instance.GetTournamentTeamSlot(teamIndex[halfIndex] * 2 + teamMember);
            // A team counts as human when its tournament slot is below the tournament player
            // count; with 2 players, tournament slots 0 and 1 are human.
            bool isHuman = tournamentSlot < SceneSingleton<GameCommon>.Instance.m_tournamentPlayerCount; 
            if (isHuman) {
                m_neededPlayerCount++;
                // The other member of the same pair: member 0 pairs with 1, and 1 with 0.
                int partnerMember = (teamMember + 1) % 2;
                // Apply difficulty to team partner
                PlayerEntity partner = halfIndex == 0 ? StateMachineSingleton<MatchManager>.Instance.m_aoTeamLeft[partnerMember] : StateMachineSingleton<MatchManager>.Instance.m_aoTeamRight[partnerMember];
                // The teammate of each human slot also receives the partner difficulty.
                SceneSingleton<AITierManager>.Instance.ApplyPartnerDifficulty(partner, difficulty);
            }
            m_isHuman[slot] = isHuman;
            // Each match starts with empty controller lists for all four slots.
            m_controllersInSlot[slot] = new List<int>();
            SceneSingleton<TournamentUI>.Instance.SetVSPlayer(slot, tournamentSlot);
        }
    }


    private void Next() {
        // Setup players
        for (int i = 0; i < m_isHuman.Length; i++) {
            if (m_isHuman[i]) {
                int halfIndex = i / 2;
                int teamMember = i % 2;
                PlayerEntity player = halfIndex == 0 ? StateMachineSingleton<MatchManager>.Instance.m_aoTeamLeft[teamMember] : StateMachineSingleton<MatchManager>.Instance.m_aoTeamRight[teamMember];
                // Each human player takes the first controller listed on its slot as its player
                // index before being reinitialized.
                player.m_iPlayerIndex = m_controllersInSlot[i][0];
                player.initializePlayerOrAI();
            }
        }
        // Moves the owning state machine to the configured next state.
        m_oOwnerMachine.changeGlobalState(m_nextState);
    }
}
