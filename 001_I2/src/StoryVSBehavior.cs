/*
 * On activate, creates a ControlRemapper per player and keeps only those whose Setup succeeds;
 * each update retries the failed ones. A remapper that is remapping gets updated. Any other player
 * can press UIRandom to reset a remapped control or start remapping, or press submit/start to save
 * and move the owner machine to m_nextState, but only when no remapper is busy.
 */
using UnityEngine;

public class StoryVSBehavior : StateBehavior
{
    public MachineState m_nextState;

    /// <summary>
    /// Indexed by player number; a null slot means Setup failed or threw, and it is retried on the
    /// next update.
    /// </summary>
    ControlRemapper[] m_remappers = new ControlRemapper[4];

    public override void activate()
    {
        base.activate();

        //Remap both avatars
        for (int i = 0; i < RewiredManager.Instance.GetPlayerCount(); i++)
        {
            m_remappers[i] = new ControlRemapper();

            if (!m_remappers[i].Setup(i, eGameMode.StoryMode, StoryUI.Instance.m_remapScreens[i], StoryUI.Instance.m_remapTexts[i], StoryUI.Instance.m_customControllers[i]))
                m_remappers[i] = null;
        }
    }

    public override void update()
    {
        base.update();

       
        bool hasRemapperWorking = false;

        for (int i = 0; i < RewiredManager.Instance.GetPlayerCount(); i++)
        {
            if (m_remappers[i] == null)
            {
                // The retry is wrapped in try/catch, so an exception during setup leaves the slot
                // null instead of aborting the whole update.
                try
                {
                    m_remappers[i] = new ControlRemapper();

                    if (!m_remappers[i].Setup(i, eGameMode.StoryMode, StoryUI.Instance.m_remapScreens[i], StoryUI.Instance.m_remapTexts[i], StoryUI.Instance.m_customControllers[i]))
                        m_remappers[i] = null;
                }
                catch
                {
                    m_remappers[i] = null;
                }
            }            

            if (m_remappers[i] != null && m_remappers[i].IsRemapping())
                hasRemapperWorking = true;
        }

        for (int i = 0; i < RewiredManager.Instance.GetPlayerCount(); i++)
        {
            //Remapper working
            if (m_remappers[i] != null && m_remappers[i].IsRemapping())
                m_remappers[i].Update();
            //Check random remap and confirmation
            else
            {
                //Randomize the current remapper or the player camera
                if (RewiredManager.Instance.GetActionDown(i, "UISubmit") || RewiredManager.Instance.GetActionDown(i, "UIStart"))
                {
                    // The flag covers every player, so any busy remapper blocks advancing; break
                    // stops the loop once the state has changed.
                    if (!hasRemapperWorking)
                    {
                        Next();
                        break;
                    }
                }

                if (m_remappers[i] != null && RewiredManager.Instance.GetActionDown(i, "UIRandom"))
                {
                    if (m_remappers[i].IsControlRemapped())
                    {
                        m_remappers[i].ResetRemap();
                    }
                    else if (m_remappers[i].Start())
                    {
                        // Setting the flag here stops later players in this same frame from
                        // advancing while this remapper has just started.
                        hasRemapperWorking = true;
                    }
                }
            }
        }
    }

    void Next()
    {
        //Save data
        DataManager.Instance.SaveGame();

        //Next
        m_oOwnerMachine.changeGlobalState(m_nextState);
    }
}
