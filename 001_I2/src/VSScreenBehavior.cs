/*
 * Runs the versus screen. Each team spot gets its player's picture and avatar, and each joined
 * player gets a ControlRemapper. Every frame, UIRandom either starts a remap for that player or
 * resets one already made, and any remap in progress is updated. Submit or start from the menu
 * player continues only when no remap is running, and Next then saves the game.
 */
using Rewired;
using UnityEngine;
using UnityEngine.UI;

public class VSScreenBehavior : StateBehavior
{
    public Transform[] m_playerPos;
    public Transform[] m_playerPicture;
    public Button m_button;

    public GameObject[] m_remapScreens;
    public TMPro.TextMeshProUGUI[] m_remapTexts;
    public GameObject[] m_customControllers;

    public MachineState m_nextState;

    ControlRemapper[] m_remappers = new ControlRemapper[4];

    public override void activate()
    {
        base.activate();

        for (int i = 0; i < m_playerPos.Length; ++i)
        {
            // Spot i maps to team i / 2, position i % 2, so spot 3 is team 1, position 1.
            int row = i / 2;
            int col = i % 2;

            // Pictures are indexed by player, positions by spot.
            m_playerPicture[SceneSingleton<GameCommon>.Instance.GetPlayer(row, col)].position = m_playerPos[i].position;
            SceneSingleton<MenuVisuals>.Instance.MoveAvatarToVersus(SceneSingleton<GameCommon>.Instance.GetPlayer(row, col), row, col);
        }

        // Input setup
        for (int team = 0; team < 2; ++team)
        {
            for (int position = 0; position < 2; ++position)
            {
                int index = team * 2 + position;
                int playerIndex = SceneSingleton<GameCommon>.Instance.GetPlayer(team, position);

                if (SceneSingleton<RewiredManager>.Instance.IsPlayerJoined(playerIndex))
                {
                    // Only joined players get a remapper. The array is indexed by player, while
                    // screens, texts and controllers are indexed by spot.
                    m_remappers[playerIndex] = new ControlRemapper();
                    m_remappers[playerIndex].Setup(playerIndex, eGameMode.QuickMatch, m_remapScreens[index], m_remapTexts[index], m_customControllers[index], -1);
                }
            }
        }

    }

    public override void update()
    {
        bool remapping = false;

        for (int team = 0; team < 2; ++team)
        {
            for (int position = 0; position < 2; ++position)
            {
                int index = team * 2 + position;
                int playerIndex = SceneSingleton<GameCommon>.Instance.GetPlayer(team, position);

                if (m_remappers[playerIndex] == null)
                {
                    continue;
                }

                // A remap already running keeps the button disabled and blocks submit this frame.
                if (m_remappers[playerIndex].IsRemapping())
                {
                    remapping = true;
                }

                // UIRandom resets a remap that is already done; otherwise it starts a new one.
                if (!m_remappers[playerIndex].IsRemapping() && SceneSingleton<RewiredManager>.Instance.GetActionDown(playerIndex, "UIRandom"))
                {
                    if (m_remappers[playerIndex].IsControlRemapped())
                    {
                        m_remappers[playerIndex].ResetRemap();
                    }
                    else
                    {
                        if (m_remappers[playerIndex].Start())
                        {
                            remapping = true;
                        }
                    }
                }
                else if (m_remappers[playerIndex].IsRemapping())
                {
                    m_remappers[playerIndex].Update();
                }

            }
        }

        if (!remapping)
        {
            if (SceneSingleton<RewiredManager>.Instance.GetMenuPlayerActionDown("UISubmit") || 
                SceneSingleton<RewiredManager>.Instance.GetMenuPlayerActionDown("UIStart"))
            {
                Next();
                return;
            }
        }

        // Skipped on the frame Next runs, since Next disables the button itself.
        m_button.interactable = !remapping;
    }

    public void Next()
    {
        m_button.interactable = false;
        m_oOwnerMachine.changeGlobalState(m_nextState);
        SceneSingleton<DataManager>.Instance.SaveGame(false);
    }
}
