/*
 * Runs a two-a-side volleyball match: it keeps the player and team lists, counts touches per side,
 * applies the touch rules on each hit, and scores points, sets and match end. hitBall is called on
 * every touch of the ball. It checks faults, which may call endPoint, and then steers the AI teams
 * towards the predicted landing side. endPoint adds to the score and moves the states manager from
 * "Game" to "EndPoint". It calls endSetOrMatch when a set is decided, which switches to "EndSet".
 * resetPoint and restart set up the next serve, and update advances game time, player updates,
 * bounds clamping and the flashing colour shown after a hit.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

using TMPro;

public class MatchManager : StateMachineSingleton<MatchManager>
{    
    /*** PUBLIC ATTRIBUTES ***/
    [HideInInspector]
    public List<PlayerEntity>   m_aoAllPlayers = new List<PlayerEntity>();
    [HideInInspector]
    public List<PlayerEntity>   m_aoTeamLeft = new List<PlayerEntity>();
    [HideInInspector]
    public List<PlayerEntity>   m_aoTeamRight = new List<PlayerEntity>();
    [HideInInspector]
    public PlayerEntity         m_oActivePlayer;
    [HideInInspector]
    public eActiveZone          m_iPredictedZone = eActiveZone.Left;
    
    public Vector2              m_vFieldSize;
    /// <summary>
    /// Index of the next server in each team; switchServingPlayer toggles it with modulo 2, so
    /// starting at 1 it goes 1, 0, 1 and so on.
    /// </summary>
    private int                 m_iLeftPlayerServing = 1;
    private int                 m_iRightPlayerServing = 1;

    public GameObject           m_oAttack2Pos;
    public GameObject           m_oDefend2PosFront1;
    public GameObject           m_oDefend2PosFront0;
    public GameObject           m_oTakeoutPos;
    public GameObject           m_oBallTakeoutPos;
    public Transform            m_oBallMark;
    public SetAtTransform       m_oSetActivaMarkAt;

    [HideInInspector]
    public bool                 m_bAboutToServe = true;
    [HideInInspector]
    public int                  m_iZoneHitsLeft;
    public int                  m_iZoneHitsRight;
    [HideInInspector]
    public PlayerEntity         m_oLastPlayer;
    [HideInInspector]
    public int                  m_iMaxHitsPerZone = 3;


    public TextMeshPro          m_oLeftScore;
    public TextMeshPro          m_oRightScore;
    public TextMeshPro          m_oLeftSets;
    public TextMeshPro          m_oRightSets;

    [HideInInspector]
    public int                  m_iLeftScore;
    [HideInInspector]
    public int                  m_iRightScore;
    [HideInInspector]
    public int                  m_iLeftSets;
    [HideInInspector]
    public int                  m_iRightSets;

    /// <summary>
    /// Last important-point message shown, so the same match or set point message is not announced
    /// twice in a row.
    /// </summary>
    string m_lastPointMessage = string.Empty;

    //// AI
    [HideInInspector]
    public BallTarget           m_oLastBallTarget;
    public AnimationCurve       m_oSpeedToMultiplier;
    public AnimationCurve       m_oBlockSpeedToMultiplier;
    public Vector2              m_vSpeedErrorRange;
    /// <summary>
    /// Set while a point has been decided; endPoint reads it to score a point only once, and
    /// hitBall reads it to stop moving the ball mark.
    /// </summary>
    public FENVERIXBool              m_bEndPoint;
    [HideInInspector]
    public PlayerEntity         m_oServingPlayer;
    [HideInInspector]
    public bool                 m_bComesFromNet;
    [HideInInspector]
    public bool                 m_bComesFromServe;
    [HideInInspector]
    public bool                 m_bComesFromBlock;
    /// <summary>
    /// Component switched off on every hit and switched on only when the ball may or may not hit
    /// the net.
    /// </summary>
    public WaitingHitNet        m_oWaitingHitNet;

    //// GAME LOGIC
    [HideInInspector]
    public float                m_fGameTime;
    public int                  m_iCurrentSet;
    [HideInInspector]
    public NetData              m_oNet;
    public Transform            m_oTopLeftNetCorner;
    public Transform            m_oTopRightNetCorner;
    public Transform            m_oBottomLeftNetCorner;
    public Transform            m_oBottomRightNetCorner;

    //// PLAYERS COLOR CHANGE
    private Material[]   m_aoPlayerHitMaterials = new Material[0];
    private Color[]      m_aoPlayerHitColors = new Color[0];
    private Material[]   m_aoPlayerHitCustomizableMaterials = new Material[0];
    private Color[]      m_aoPlayerHitCutomizableColors = new Color[0];

    /// <summary>
    /// Seconds since the current hit flash started; the flash stops once it passes
    /// m_fPlayerVisualHitTotalTime.
    /// </summary>
    private float               m_fPlayerVisualHitTimer = 0.0f;
    public float                m_fPlayerVisualSpeed = 15.0f;
    public float                m_fPlayerVisualHitTotalTime = 1.0f;
    public float                m_fPlayerVisualHitColorChange = 0.75f;

    //// ANYTHING TO AVOID EXPLOIT
    private RecheckActive       m_oLeftRecheck;
    private RecheckActive       m_oRightRecheck;
    /// <summary>
    /// Game time of the last real touch; hitBall sets it to 0 after a net contact, so
    /// ballHitRecently then returns false once m_fGameTime is at least m_fMinTimeBetweenHits.
    /// </summary>
    public float                m_fLastPlayerHit;
    public float                m_fMinTimeBetweenHits = 0.1f;
    /// <summary>
    /// Lets the same player touch twice in a row when the previous touch was a block.
    /// </summary>
    private bool                m_bLastHitWasBlock;
    [HideInInspector]
    public bool                 m_bLastHitWasFromOppositeCourt;

    //// BALL BOUNDS
    public Vector2              m_vBallBounds;

    //// WIN COMES BACK
    [HideInInspector]
    public bool                 m_bLeftWinsLast = false;
    /// <summary>
    /// Whether each team has had a match point in this match; when the other team then wins the
    /// match, endSetOrMatch grants the COMEBACK achievement.
    /// </summary>
    bool                        m_leftTeamHadMatchPoint;
    bool                        m_rightTeamHadMatchPoint;

    /// <summary>
    /// Shared scratch list of human player indices for getRandomHumanPlayer, cleared on every call.
    /// </summary>
    static List<int>            m_aiPlayersList = new List<int>(5);
    
    /*** PUBLIC METHODS ***/

    public int getZoneHits(eActiveZone _iZone)
    {
        // Any zone other than Left, including the net values, reads the right side's count.
        if (_iZone == eActiveZone.Left) return m_iZoneHitsLeft;
        return m_iZoneHitsRight;
    }

    public void setZoneHits(eActiveZone _iZone, int _i)
    {
        // As in getZoneHits, any value but Left writes the right side's count.
        if (_iZone == eActiveZone.Left) m_iZoneHitsLeft = _i;
        else m_iZoneHitsRight = _i;
    }

    public void addZoneHits(eActiveZone _iZone, int _i)
    {
        if (_iZone == eActiveZone.Left) m_iZoneHitsLeft += _i;
        else m_iZoneHitsRight += _i;
    }


    public override void initialize()
    {        
        // Each helper is assigned by its team field and any non-Left helper counts as right; if a
        // side has several, the last one found is kept.
        RecheckActive[] aoRecheck = FindObjectsOfType<RecheckActive>();
        for (int i = 0; i < aoRecheck.Length; i++)
        {
            if (aoRecheck[i].m_iTeam == eActiveZone.Left) m_oLeftRecheck = aoRecheck[i];
            else m_oRightRecheck = aoRecheck[i];
        }

        // Takes the net data from the scene object named "net"; endPoint and hitBall use the
        // net-related state set up here.
        m_oNet = GameObject.Find("net").GetComponent<NetData>();
        m_bEndPoint.initialize();
        // The set counters are shown only when the match has more than one set.
        m_oLeftSets.gameObject.SetActive(SceneSingleton<GameCommon>.Instance.Sets > 1);
        m_oRightSets.gameObject.SetActive(SceneSingleton<GameCommon>.Instance.Sets > 1);
        SceneSingleton<ScoreReport>.Instance.SetSetsVisible(SceneSingleton<GameCommon>.Instance.Sets);
        CrowdManager.Instance.addCrowd(SceneSingleton<GameCommon>.Instance.m_iCrowdQuantity);

        // The base initialization runs last, after the references above are in place.
        base.initialize();
    }

    public void updateSetTexts()
    {
        m_oLeftSets.text = m_iLeftSets.ToString();
        m_oRightSets.text = m_iRightSets.ToString();
    }

    public void updateScoreTexts()
    {
        m_oLeftScore.text = m_iLeftScore.ToString();
        m_oRightScore.text = m_iRightScore.ToString();
    }

    public void fillAllPlayersArray()
    {
        // Rebuilds the list from the scene without initializing players or sorting them into
        // teams.
        m_aoAllPlayers.Clear();
        PlayerEntity[] aoPlayers = FindObjectsOfType<PlayerEntity>();
        for (int i = 0; i < aoPlayers.Length; i++)
        {
            m_aoAllPlayers.Add(aoPlayers[i]);            
        }
    }

    public void initializePlayerLists()
    {
        m_aoTeamLeft.Clear();
        m_aoTeamRight.Clear();
        // All three lists are cleared first, so calling this again does not duplicate entries.
        m_aoAllPlayers.Clear();
        PlayerEntity[] aoPlayers = FindObjectsOfType<PlayerEntity>();
        for (int i = 0; i < aoPlayers.Length; i++)
        {
            // Each player is initialized before its zone is read, so the zone used for sorting is
            // the one set by initialize.
            aoPlayers[i].initialize();
            if (aoPlayers[i].m_iZone == eActiveZone.Left)
            {
                m_aoTeamLeft.Add(aoPlayers[i]);
                m_aoAllPlayers.Add(aoPlayers[i]);
            }
            else
            {
                m_aoTeamRight.Add(aoPlayers[i]);
                m_aoAllPlayers.Add(aoPlayers[i]);
            }
        }        

        // Resets the set totals on the score report for a fresh match.
        SceneSingleton<ScoreReport>.Instance.SetTotals(0, 0);
    }

    public bool ballHitRecently()
    {
        // True while the last touch is within the minimum gap; for example, game time 5.05, last
        // hit 5.0 and a gap of 0.1 gives 0.05 < 0.1, which is true.
        return m_fGameTime - m_fLastPlayerHit < m_fMinTimeBetweenHits;
    }

    public void setTeamColorEffect(List<PlayerEntity> _oTeam, Color _oColor)
    {
        // Restores any colours still stored from an earlier effect before the arrays are rebuilt,
        // so original colours are never overwritten by tinted ones.
        stopPlayerHitVisualEffect();

        // First pass only counts materials, so the arrays can be sized exactly; the fill pass
        // below must apply the same filters or its indices k and m would not match the sizes.
        int iTotalMaterials = 0;
        int iTotalCustomizableMaterials = 0;
        for (int i = 0; i < _oTeam.Count; i++)
        {
            Transform oT = UnityUtils.getChild(_oTeam[i].transform, "character");
            Renderer[] aoRenderers = oT.GetComponentsInChildren<Renderer>();
            for (int j = 0; j < aoRenderers.Length; j++)
            {
                // EXCLUDE THE FACE RENDERER
                if (aoRenderers[j].name == "eyeBurned_lt" || aoRenderers[j].name == "eyeBurned_rt")
                {
                    continue;
                }
                if (aoRenderers[j] is MeshRenderer || aoRenderers[j] is SkinnedMeshRenderer)
                {
                    // Renderer.materials gives the renderer's own material instances, so colour
                    // changes affect only this character.
                    for (int n = 0; n < aoRenderers[j].materials.Length; n++)
                    {
                        iTotalMaterials++;
                        if (aoRenderers[j].materials[n].HasProperty("_colorCustomizable"))
                        {
                            iTotalCustomizableMaterials++;
                        }
                    }
                }
            }
        }
        

        m_aoPlayerHitMaterials = new Material[iTotalMaterials];
        m_aoPlayerHitColors = new Color[iTotalMaterials];
        m_aoPlayerHitCustomizableMaterials = new Material[iTotalCustomizableMaterials];
        m_aoPlayerHitCutomizableColors = new Color[iTotalCustomizableMaterials];

        // k indexes all stored materials and m only the customizable ones; both end equal to the
        // counts above.
        int k = 0;
        int m = 0;
        for (int i = 0; i < _oTeam.Count; i++)
        {
            Transform oT = UnityUtils.getChild(_oTeam[i].transform, "character");
            Renderer[] aoRenderers = oT.GetComponentsInChildren<Renderer>();
            for (int j = 0; j < aoRenderers.Length; j++)
            {
                // EXCLUDE THE FACE RENDERER
                if (aoRenderers[j].name == "eyeBurned_lt" || aoRenderers[j].name == "eyeBurned_rt")
                {
                    continue;
                }
                for (int n = 0; n < aoRenderers[j].materials.Length; n++)
                {
                    if (aoRenderers[j] is MeshRenderer || aoRenderers[j] is SkinnedMeshRenderer)
                    {
                        m_aoPlayerHitMaterials[k] = aoRenderers[j].materials[n];
                        m_aoPlayerHitColors[k] = aoRenderers[j].materials[n].color;
                        k++;

                        if (aoRenderers[j].materials[n].HasProperty("_colorCustomizable"))
                        {
                            m_aoPlayerHitCustomizableMaterials[m] = aoRenderers[j].materials[n];
                            m_aoPlayerHitCutomizableColors[m] = aoRenderers[j].materials[n].GetColor("_colorCustomizable");
                            ++m;
                        }
                    }
                }
            }
        }

        // The originals are stored first, then every stored material takes the team colour;
        // stopPlayerHitVisualEffect later puts the stored originals back.
        for (int i = 0; i < m_aoPlayerHitMaterials.Length; ++i)
        {
            UnityUtils.setColor(m_aoPlayerHitMaterials[i], _oColor);            
        }

        for (int i = 0; i < m_aoPlayerHitCustomizableMaterials.Length; ++i)
        {
            UnityUtils.setColorCustomizable(m_aoPlayerHitCustomizableMaterials[i], _oColor);
        }
    }

    public void playerHitVisualEffect(PlayerEntity _oPlayer)
    {
        // A null player leaves any current effect untouched.
        if (_oPlayer == null)
        {
            return;
        }
        
        // Restores the previous flash before collecting new materials, so each stored colour is an
        // original and not a tinted one.
        stopPlayerHitVisualEffect();

        // Restarting the timer starts a new flash, which updatePlayerHitVisualEffect animates each
        // frame.
        m_fPlayerVisualHitTimer = 0.0f;
        Transform oT = UnityUtils.getChild(_oPlayer.transform, "character");
        Renderer[] aoRenderers = oT.GetComponentsInChildren<Renderer>();
        // Counts materials on mesh and skinned mesh renderers first, so the arrays can be sized
        // before the fill pass below stores each material and its current colour.
        int iTotalMaterials = 0;
        int iTotalCustomizableMaterials = 0;
        for (int j = 0; j < aoRenderers.Length; j++)
        {
            if (aoRenderers[j] is MeshRenderer || aoRenderers[j] is SkinnedMeshRenderer)
            {
                for (int n = 0; n < aoRenderers[j].materials.Length; n++)
                {
                    iTotalMaterials++;
                    if (aoRenderers[j].materials[n].HasProperty("_colorCustomizable"))
                    {
                        iTotalCustomizableMaterials++;
                    }
                }
            }
        }

        m_aoPlayerHitMaterials = new Material[iTotalMaterials];
        m_aoPlayerHitColors = new Color[iTotalMaterials];
        m_aoPlayerHitCustomizableMaterials = new Material[iTotalCustomizableMaterials];
        m_aoPlayerHitCutomizableColors = new Color[iTotalCustomizableMaterials];

        int k = 0;
        int m = 0;
        for (int j = 0; j < aoRenderers.Length; j++)
        {
            for (int n = 0; n < aoRenderers[j].materials.Length; n++)
            {
                if (aoRenderers[j] is MeshRenderer || aoRenderers[j] is SkinnedMeshRenderer)
                {
                    m_aoPlayerHitMaterials[k] = aoRenderers[j].materials[n];
                    m_aoPlayerHitColors[k] = aoRenderers[j].materials[n].color;
                    k++;

                    if (aoRenderers[j].materials[n].HasProperty("_colorCustomizable"))
                    {
                        m_aoPlayerHitCustomizableMaterials[m] = aoRenderers[j].materials[n];
                        m_aoPlayerHitCutomizableColors[m] = aoRenderers[j].materials[n].GetColor("_colorCustomizable");
                        ++m;
                    }
                }
            }
        }
    }

    private void updatePlayerHitVisualEffect()
    {
        // While a bomb is about to explode the flash freezes: the timer does not advance and
        // colours are left as they are.
        if (SceneSingleton<SuperBlastManager>.Instance.m_abFlags[(int)eSuperBlastElement.Bomb] &&
            ((SuperBlastBomb)SceneSingleton<SuperBlastManager>.Instance.m_aoElements[(int)eSuperBlastElement.Bomb]).m_oBombBallUpdate.m_bAboutToExplode)
        {
            return;
        }

        m_fPlayerVisualHitTimer += Time.deltaTime;
        // With the default speed 15 and change 0.75, t = |cos(time * 15) * 0.75| starts at 0.75,
        // drops to 0 at about 0.105 s and keeps swinging between 0 and 0.75.
        float t = Mathf.Cos(m_fPlayerVisualHitTimer * m_fPlayerVisualSpeed);
        t = Mathf.Abs(t * m_fPlayerVisualHitColorChange);

        for (int j = 0; j < m_aoPlayerHitMaterials.Length; j++)
        {            
            Color oC = UnityUtils.interpolateColors(t, m_aoPlayerHitColors[j], Color.gray);
            // Alpha comes from the original colour, so blending towards gray never changes
            // transparency.
            oC.a = m_aoPlayerHitColors[j].a;
            UnityUtils.setColor(m_aoPlayerHitMaterials[j], oC);
        }
        for (int j = 0; j < m_aoPlayerHitCustomizableMaterials.Length; j++)
        {
            Color oC = UnityUtils.interpolateColors(t, m_aoPlayerHitCutomizableColors[j], Color.gray);
            oC.a = m_aoPlayerHitCutomizableColors[j].a;
            UnityUtils.setColorCustomizable(m_aoPlayerHitCustomizableMaterials[j], oC);
        }

        // With the default total time of 1.0, the flash ends after the first frame past one second
        // and the original colours come back.
        if (m_fPlayerVisualHitTimer > m_fPlayerVisualHitTotalTime)
        {
            stopPlayerHitVisualEffect();
        }
    }

    public void stopPlayerHitVisualEffect()
    {
        // Puts each stored material back to its saved colour, for both the plain and the
        // customizable lists.
        for (int j = 0; j < m_aoPlayerHitMaterials.Length; j++)
        {
            UnityUtils.setColor(m_aoPlayerHitMaterials[j], m_aoPlayerHitColors[j]);
        }

        for (int j = 0; j < m_aoPlayerHitCustomizableMaterials.Length; j++)
        {
            UnityUtils.setColorCustomizable(m_aoPlayerHitCustomizableMaterials[j], m_aoPlayerHitCutomizableColors[j]);
        }

        // Empty arrays make the update loops do nothing and make another call to this method do
        // nothing as well.
        m_aoPlayerHitMaterials = new Material[0];
        m_aoPlayerHitColors = new Color[0];
        m_aoPlayerHitCustomizableMaterials = new Material[0];
        m_aoPlayerHitCutomizableColors = new Color[0];
    }

    public GameObject getDefendingPosition(PlayerEntity _oPlayer)
    {
        // Random.value lies in [0, 1], so a stat value of 0.3 picks the Front1 position about 30%
        // of the time and Front0 otherwise.
        float t = UnityEngine.Random.value;
        
        if (t < _oPlayer.m_oStats.m_fAIBlockDefendingProbability.getValue())
        {
            return m_oDefend2PosFront1;
        }
        return m_oDefend2PosFront0;
    }

    public void hitBall(PlayerEntity _oTouched, bool _bComesFromNet = false, bool _bComesFromBlock = false, bool _bChickenJump = false)
    {
        // Any touch ends the serving phase.
        m_bAboutToServe = false;

        if (_bComesFromNet)
        {
            // A net contact right after a hit made from the opposite court ends the point against
            // the team of the player passed in: a Left player gives the point to the right.
            if (m_bLastHitWasFromOppositeCourt)
            {
                endPoint(_oTouched.m_iZone != eActiveZone.Left, UnityUtils.getTranslation("gameplay/faultBallNotSaved"), eMatchMessageType.Out);
                return;
            }
            // A zero hit time means the hit-spacing check in ballHitRecently is not active after a
            // net contact.
            m_fLastPlayerHit = 0.0f;
        }
        else
        if (!_bChickenJump)
        {
            // Only real touches are timed and reported to the SuperBlast manager; chicken jumps
            // are not.
            m_fLastPlayerHit = m_fGameTime;
            SceneSingleton<SuperBlastManager>.Instance.playerHitBall();
        }

        m_oWaitingHitNet.enabled = false;

        // Default prediction from the ball; the net checks below may replace it.
        m_iPredictedZone = GameBox.m_oBall.m_iPredictedZone;
        m_bComesFromNet = _bComesFromNet;
        m_bComesFromBlock = false;

        if (!_bComesFromNet && !_bChickenJump)
        {
            // The hit flash plays only for real touches, and not while a bomb is about to explode.
            if (!SceneSingleton<SuperBlastManager>.Instance.m_abFlags[(int)eSuperBlastElement.Bomb] ||
                !((SuperBlastBomb)SceneSingleton<SuperBlastManager>.Instance.m_aoElements[(int)eSuperBlastElement.Bomb]).m_oBombBallUpdate.m_bAboutToExplode)
            {
                playerHitVisualEffect(_oTouched);
            }
        }

        if (_bComesFromBlock)
        {
            // A block resets both touch counts to zero, so the blocking side still has its full
            // number of touches afterwards, and the blocker may touch again next.
            m_oLastPlayer = _oTouched;
            m_oLastBallTarget = _oTouched.m_oBallTarget;
            m_iZoneHitsLeft = 0;
            m_iZoneHitsRight = 0;
            m_bLastHitWasBlock = true;
            m_bComesFromBlock = true;
        } 
        else
        if (!_bComesFromNet)
        {
            // The previous toucher and target are kept for the rule checks, while the new ones are
            // stored at once.
            PlayerEntity oLastPlayer = m_oLastPlayer;
            BallTarget oLastBallTarget = m_oLastBallTarget;
            m_oLastPlayer = _oTouched;
            m_oLastBallTarget = _oTouched.m_oBallTarget;

            // No previous toucher means this is the serve: the serving side's count becomes 1, and
            // m_bComesFromServe is set further down.
            if (oLastPlayer == null)
            {                
                if (_oTouched.m_iZone == eActiveZone.Left) m_iZoneHitsLeft = 1;
                else m_iZoneHitsRight = 1;
            }
            else
            {
                if (m_oLastBallTarget.m_iNetHit == eBallHitsNet.Maybe)
                {
                    m_iPredictedZone = eActiveZone.MaybeNet;
                }
                else if (m_oLastBallTarget.m_iNetHit == eBallHitsNet.Sure)
                {
                    m_iPredictedZone = eActiveZone.SureNet;
                }

                // A chicken jump skips every rule check below but still updates the last toucher
                // and target.
                if (!_bChickenJump)
                {
                    if (oLastPlayer.m_iZone != _oTouched.m_iZone)
                    {
                        // When the ball crosses sides, the receiving side's count is still that of
                        // its last possession. If that count is below the maximum and the previous
                        // target's ground point is not in the receiver's zone, the receiver's team
                        // loses the point.
                        if (getZoneHits(_oTouched.m_iZone) < m_iMaxHitsPerZone && GameUtils.getZoneOfPosition(oLastBallTarget.m_vGroundHitPosition) != _oTouched.m_iZone)
                        {
                            endPoint(_oTouched.m_iZone == eActiveZone.Right, UnityUtils.getTranslation("gameplay/faultNetInvasion"), eMatchMessageType.FourHits);
                            return;
                        }

                        if (m_bComesFromServe)
                        {
                            // Returning the serve while the receiver's y position is above 0.1 is
                            // a fault, and the receiving team loses the point.
                            if (_oTouched.transform.position.y > 0.1f)
                            {
                                endPoint(_oTouched.m_iZone != eActiveZone.Left, UnityUtils.getTranslation("gameplay/faultIllegalReturn"), eMatchMessageType.SamePlayer);
                                return;
                            }
                        }

                        // A legal crossing makes this touch the receiving side's first and clears
                        // the other side's count.
                        if (_oTouched.m_iZone == eActiveZone.Left)
                        {
                            m_iZoneHitsLeft = 1;
                            m_iZoneHitsRight = 0;
                        }
                        else
                        {
                            m_iZoneHitsLeft = 0;
                            m_iZoneHitsRight = 1;
                        }
                    }
                    else
                    {
                        // The same player touching twice in a row is a fault unless the touch
                        // before was a block.
                        if (oLastPlayer == _oTouched && !m_bLastHitWasBlock)
                        {
                            endPoint(_oTouched.m_iZone == eActiveZone.Right, UnityUtils.getTranslation("gameplay/faultSamePlayer"), eMatchMessageType.SamePlayer);
                            return;
                        }

                        addZoneHits(_oTouched.m_iZone, 1);
                        // With a maximum of 3, the fourth touch on one side makes the count 4 > 3
                        // and ends the point; the Max2Touches flag changes only which message is
                        // shown.
                        if (getZoneHits(_oTouched.m_iZone) > m_iMaxHitsPerZone)
                        {
                            string sMessage = SceneSingleton<SuperBlastManager>.Instance.m_abFlags[(int)eSuperBlastElement.Max2Touches]?
                                                    "gameplay/fault3Hits":
                                                    "gameplay/fault4Hits";
                            endPoint(_oTouched.m_iZone == eActiveZone.Right, UnityUtils.getTranslation(sMessage), eMatchMessageType.FourHits);
                            return;
                        }

                        // A second touch on the serving side straight after the serve ends the
                        // point against that side.
                        if (m_bComesFromServe)
                        {
                            endPoint(_oTouched.m_iZone == eActiveZone.Right, UnityUtils.getTranslation("gameplay/faultWrongPlayer"), eMatchMessageType.SamePlayer);
                            return;
                        }
                    }
                }
            }

            // The flag is cleared by the first normal touch after the serve, which has already
            // passed the serve checks, and it is set again only by the serve touch itself.
            if (m_bComesFromServe)
            {
                m_bComesFromServe = false;
            }
            if (oLastPlayer == null)
            {
                m_bComesFromServe = true;
            }

            m_bLastHitWasBlock = false;            
        }
        
        for (int i = 0; i < m_aoAllPlayers.Count; ++i)
        {
            // Every player's AI move and air transition times are set to the same large value on
            // each hit.
            m_aoAllPlayers[i].m_oAIMoveTimedTransition.m_fTime = 999999.0f;
            m_aoAllPlayers[i].m_oAIAirTimedTransition.m_fTime = 999999.0f;
        }

        if (m_iPredictedZone == eActiveZone.SureNet)
        {
            // The ball is expected to hit the net: the toucher's own team, picked by the toucher's
            // zone, prepares to play it again.
            List<PlayerEntity> aoOtherTeam = (_oTouched.m_iZone == eActiveZone.Left) ? m_aoTeamLeft : m_aoTeamRight;
            PlayerEntity oCandidate = AIUtils.receivingTeamNextMove(_oTouched, aoOtherTeam, getZoneHits(_oTouched.m_iZone));
            AIUtils.moveTeamToPreferredPositions(oCandidate, aoOtherTeam, true);

            if (_oTouched.m_iZone == eActiveZone.Left)
            {
                // Only the toucher's side gets an active recheck; the other side is cleared.
                m_oLeftRecheck.prepare(AIUtils.getValidPlayers() > 1, getZoneHits(eActiveZone.Left), _oTouched, oCandidate);
                m_oRightRecheck.prepare(false, 0, null, null);
            }
            else
            {                
                m_oLeftRecheck.prepare(false, 0, null, null);
                m_oRightRecheck.prepare(AIUtils.getValidPlayers() > 1, getZoneHits(eActiveZone.Right), _oTouched, oCandidate);
            }

            // When the predicted ground point is more than 1 unit from x = 0, the toucher's team
            // is also prepared for the net hit.
            if (Mathf.Abs(_oTouched.m_oBallTarget.m_vGroundHitPosition.x) > 1.0f)
            {
                Debug.Log("hits hard!");
                AIUtils.prepareTeamForNetHit(_oTouched, aoOtherTeam);
            }

            // EXCLUSE THE CASE WHERE THE BALL OPPOSITE PLAYER HASN' T TOUCH YET
            if (getZoneHits(GameUtils.getOtherZone(_oTouched.m_iZone)) == 0)
            {
                List<PlayerEntity> aoOtherTeam2 = (_oTouched.m_iZone == eActiveZone.Left) ? m_aoTeamRight : m_aoTeamLeft;
                AIUtils.moveTeamToPreferredPositions(null, aoOtherTeam2, false);
            }
        }
        else if (m_iPredictedZone == eActiveZone.MaybeNet)
        {            
            // When a net hit is uncertain, both teams prepare for it, and the other team also
            // moves to its preferred positions.
            List<PlayerEntity> aoOriginalTeam = (_oTouched.m_iZone == eActiveZone.Left) ? m_aoTeamLeft : m_aoTeamRight;
            AIUtils.prepareTeamForNetHit(_oTouched, aoOriginalTeam);
            
            List<PlayerEntity> aoOtherTeam = (_oTouched.m_iZone == eActiveZone.Left) ? m_aoTeamRight : m_aoTeamLeft;
            AIUtils.moveTeamToPreferredPositions(null, aoOtherTeam, false);
            AIUtils.prepareTeamForNetHit(_oTouched, aoOtherTeam);

            //CHANGE LOGIC: ALL OPPONENTS UP FOR WATCH A BALL THAT MAY GO TO ANY COURT
                m_oWaitingHitNet.enabled = true;
                // The waiting component is told which way to look by comparing the ball's x
                // position with its radius.
                m_oWaitingHitNet.m_bToLeft = GameBox.m_oBall.transform.position.x > GameBox.m_oBall.m_fRadius;
        }
        else
        {
            // The ball may land out and the toucher is not on the predicted side: the toucher's
            // team, not the predicted side, organizes the next move.
            if (_oTouched.m_iZone != m_iPredictedZone && !GameUtils.ballFallsInsidePitch(m_oLastBallTarget.m_fLandDistanceToBorder, 0.8f))
            {
                List<PlayerEntity> aoOriginalTeam = (_oTouched.m_iZone == eActiveZone.Left) ? m_aoTeamLeft : m_aoTeamRight;
                PlayerEntity oCandidate = AIUtils.receivingTeamNextMove(_oTouched, aoOriginalTeam, getZoneHits(_oTouched.m_iZone));
                AIUtils.moveTeamToPreferredPositions(oCandidate, aoOriginalTeam, true);

                // EXCLUSE THE CASE WHERE THE BALL OPPOSITE PLAYER HASN'T TOUCH YET
                if (getZoneHits(GameUtils.getOtherZone(_oTouched.m_iZone)) == 0)
                {
                    List<PlayerEntity> aoOtherTeam = (_oTouched.m_iZone == eActiveZone.Left) ? m_aoTeamRight : m_aoTeamLeft;
                    AIUtils.moveTeamToPreferredPositions(null, aoOtherTeam, false);
                }
            }
            else
            {
                // Otherwise the team on the predicted side prepares to receive, with its blocking
                // AIs turned off and its recheck armed.
                List<PlayerEntity> aoOriginalTeam = (m_iPredictedZone == eActiveZone.Left) ? m_aoTeamLeft : m_aoTeamRight;
                PlayerEntity oCandidate = AIUtils.receivingTeamNextMove(_oTouched, aoOriginalTeam, getZoneHits(m_iPredictedZone));
                AIUtils.moveTeamToPreferredPositions(oCandidate, aoOriginalTeam, true);
                AIUtils.deactivateBlockingAIs(aoOriginalTeam);

                if (m_iPredictedZone == eActiveZone.Left)
                {
                    m_oLeftRecheck.prepare(AIUtils.getValidPlayers() > 1, getZoneHits(eActiveZone.Left), _oTouched, oCandidate);
                    m_oRightRecheck.prepare(false, 0, null, null);
                }
                else
                {
                    m_oLeftRecheck.prepare(false, 0, null, null);
                    m_oRightRecheck.prepare(AIUtils.getValidPlayers() > 1, getZoneHits(eActiveZone.Right), _oTouched, oCandidate);
                }

                // EXCLUSE THE CASE WHERE THE BALL OPPOSITE PLAYER HASN'T TOUCH YET
                // AND THE CASE WHERE THE SAME THAT HITS IT IS MOVING
                // NOTE: THIS IS JUST A FIXER SO WE SEE THE OPPOSITE TEAM MOVING
                if(getZoneHits(GameUtils.getOtherZone(_oTouched.m_iZone)) == 0)
                {
                    List<PlayerEntity> aoOtherTeam = (m_iPredictedZone == eActiveZone.Left) ? m_aoTeamRight : m_aoTeamLeft;
                    AIUtils.moveTeamToPreferredPositions(null, aoOtherTeam, false);
                }
            }
        }

        // The ball mark moves to the new landing point 0.1 above the ground only while the point
        // is still live.
        if (!m_bEndPoint.getValue())
        {
            m_oBallMark.position = m_oLastBallTarget.m_vGroundHitPosition.toYAt(0.1f);
        }

        // Compares the toucher's team zone with the zone of its actual position; the next net
        // contact reads this.
        m_bLastHitWasFromOppositeCourt = !(_oTouched.m_iZone == GameUtils.getZoneOfPosition(_oTouched.transform.position));
    }

    /// <summary>
    /// Debug helper that logs the toucher (or NET), a block tag, and the predicted ground point
    /// with the time left before it lands.
    /// </summary>
    private void logHitBall(PlayerEntity _oP, string _s, bool _bBlock, bool _bNet)
    {
        if (_bBlock)
            _s += " - BLOCK";

        if (_bNet)
        {
            Debug.Log("NET - " + _s);
        }
        else
        {
            Debug.Log(_oP.name + " - " + _s);
        }

        Debug.Log("ground " + m_oLastBallTarget.m_vGroundHitPosition + " at " + (m_oLastBallTarget.m_fGroundHitTime - m_fGameTime).ToString() + " - " + m_oLastBallTarget.m_iNetHit);
    }

    public override void update()
    {
        // The base state update runs before game time advances, so states see the previous frame's
        // time.
        base.update();

        m_fGameTime += Time.deltaTime;

        /// some states use _fGlobalTime, so need to call these specific update
        for (int i = 0; i < m_aoTeamLeft.Count; ++i)
        {
            m_aoTeamLeft[i].update();
        }
        for (int i = 0; i < m_aoTeamRight.Count; ++i)
        {
            m_aoTeamRight[i].update();
        }

        // Clamping runs after all player updates, so positions leave each frame inside the bounds.
        keepAllInBounds();

        updatePlayerHitVisualEffect();
    }

    /// <summary>
    /// Clamps the ball and the first two players of each team.
    /// </summary>
    void keepAllInBounds()
    {        
        keepInBounds(GameBox.m_oBall.transform);
        keepInBounds(m_aoTeamLeft[0].transform);
        keepInBounds(m_aoTeamLeft[1].transform);
        keepInBounds(m_aoTeamRight[0].transform);
        keepInBounds(m_aoTeamRight[1].transform);
    }

    /// <summary>
    /// Clamps x to ±bounds.x and z to ±bounds.y and leaves y as it is; with bounds (10, 5),
    /// position (12, 1, -7) becomes (10, 1, -5).
    /// </summary>
    public void keepInBounds(Transform _oT)
    {
        if (_oT.position.x > m_vBallBounds.x)
        {
            _oT.setX(m_vBallBounds.x);
        }
        if (_oT.position.x < -m_vBallBounds.x)
        {
            _oT.setX(-m_vBallBounds.x);
        }
        if (_oT.position.z > m_vBallBounds.y)
        {
            _oT.setZ(m_vBallBounds.y);
        }
        if (_oT.position.z < -m_vBallBounds.y)
        {
            _oT.setZ(-m_vBallBounds.y);
        }
    }

    public void endPoint(bool _bLeftWins, string _sMessage, eMatchMessageType _iMessageType, int _iPointsIncreaseOnWin = 1)
    {
        // The rechecks, crowd, ball mark and ball state are reset on every call, even when the
        // point has already been decided.
        m_oLeftRecheck.prepare(false, 0, null, null);
        m_oRightRecheck.prepare(false, 0, null, null);

        CrowdManager.Instance.finishPoint();

        m_bLastHitWasFromOppositeCourt = false;
        m_oBallMark.position = new Vector3(9000.0f, 9000.0f, 9000.0f);
        GameBox.m_oBall.setPerfectState(false);

        // Only the first call after a point is live scores; later calls return here until
        // resetPoint clears the flag.
        if (m_bEndPoint.getValue()) return;

        m_bEndPoint.setValue(true);
                
        // A bomb about to explode makes the point worth 3, whatever was passed in.
        if (SceneSingleton<SuperBlastManager>.Instance.m_abFlags[(int)eSuperBlastElement.Bomb] &&
            ((SuperBlastBomb)SceneSingleton<SuperBlastManager>.Instance.m_aoElements[(int)eSuperBlastElement.Bomb]).m_oBombBallUpdate.m_bAboutToExplode)
        {
            _iPointsIncreaseOnWin = 3;
        }

        if (_bLeftWins)
        {
            m_iLeftScore += _iPointsIncreaseOnWin;            
        }
        else
        {
            m_iRightScore += _iPointsIncreaseOnWin;            
        }

        updateScoreTexts();
        // Score-report index is the number of finished sets, so it points to the current set.
        SceneSingleton<ScoreReport>.Instance.SetSetScore(m_iLeftSets + m_iRightSets, m_iLeftScore, m_iRightScore, false);        
        showMessage(_sMessage, _iMessageType);
        // The kept message is hidden first, then shown again below if the new score is still a
        // match or set point.
        SceneSingleton<InGameUI>.Instance.HideKeptMessage();        

        string sPointMessage = string.Empty;
        int poitlimit = SceneSingleton<GameCommon>.Instance.Points;
        if (SceneSingleton<GameCommon>.Instance.VictoryType == eVictoryType.DifferenceOfTwo)
        {
            // Win by two: with 21 points, 21–19 ends the set and 21–20 does not.
            if ((m_iLeftScore >= poitlimit && (m_iLeftScore - m_iRightScore) >= 2) ||
                (m_iRightScore >= poitlimit && (m_iRightScore - m_iLeftScore) >= 2))
            {
                // endSetOrMatch returns straight back to here, so on a set-ending point the serve
                // switch, m_bLeftWinsLast and the state change below do not run.
                endSetOrMatch();
                return;
            }

            // A side is a candidate when it is one point from the limit and ahead; with 21 points,
            // 20–19 makes the left a candidate and 20–20 makes neither a candidate.
            bool bLeftCandidate = m_iLeftScore >= poitlimit - 1 && m_iLeftScore > m_iRightScore;
            bool bRightCandidate = m_iRightScore >= poitlimit - 1 && m_iRightScore > m_iLeftScore;

            if (bLeftCandidate || bRightCandidate)
            {
                // The match point flag is recorded only for match points, not plain set points,
                // because COMEBACK reads it.
                if (isMatchOrSetPoint(bLeftCandidate, bRightCandidate) )
                {
                    if (SceneSingleton<GameCommon>.Instance.IsTournamentFinal())
                    {
                        sPointMessage = UnityUtils.getTranslation("gameplay/pointChamp");
                    }
                    else
                    {
                        sPointMessage = UnityUtils.getTranslation("gameplay/pointMatch");
                    }

                    SceneSingleton<InGameUI>.Instance.ShowKeptMessage(sPointMessage, bLeftCandidate? InGameUI.KeptMessageSide.Left : InGameUI.KeptMessageSide.Right);
                    m_leftTeamHadMatchPoint = m_leftTeamHadMatchPoint || bLeftCandidate;
                    m_rightTeamHadMatchPoint = m_rightTeamHadMatchPoint || bRightCandidate;
                }
                else
                {
                    sPointMessage = UnityUtils.getTranslation("gameplay/pointSet");
                    SceneSingleton<InGameUI>.Instance.ShowKeptMessage(sPointMessage, bLeftCandidate? InGameUI.KeptMessageSide.Left : InGameUI.KeptMessageSide.Right);
                }
            }
        }
        else // SceneSingleton<GameCommon>.Instance.VictoryType == eVictoryType.FixedTop
        {
            // Fixed top: the first side to reach the limit wins the set, with no margin needed.
            if (m_iLeftScore >= poitlimit || m_iRightScore >= poitlimit)
            {
                endSetOrMatch();
                return;
            }

            bool bLeftCandidate = (m_iLeftScore ==  poitlimit - 1);
            bool bRightCandidate = (m_iRightScore == poitlimit - 1);

            // Both sides one point from the limit, for example 20–20 with 21, is a deciding point,
            // shown in the centre.
            if (bLeftCandidate && bRightCandidate)
            {
                if (isMatchOrSetPoint(bLeftCandidate, bRightCandidate))
                {
                    if (SceneSingleton<GameCommon>.Instance.IsTournamentFinal())
                    {
                        sPointMessage = UnityUtils.getTranslation("gameplay/decidingChamp");
                    }
                    else
                    {
                        sPointMessage = UnityUtils.getTranslation("gameplay/decidingMatch");
                    }
                    SceneSingleton<InGameUI>.Instance.ShowKeptMessage(sPointMessage, InGameUI.KeptMessageSide.Center);
                    m_leftTeamHadMatchPoint = m_leftTeamHadMatchPoint || bLeftCandidate;
                    m_rightTeamHadMatchPoint = m_rightTeamHadMatchPoint || bRightCandidate;
                }
                else
                {
                    sPointMessage = UnityUtils.getTranslation("gameplay/decidingSet");
                    SceneSingleton<InGameUI>.Instance.ShowKeptMessage(sPointMessage, InGameUI.KeptMessageSide.Center);
                }
            }
            else if (bLeftCandidate || bRightCandidate)
            {
                if (isMatchOrSetPoint(bLeftCandidate, bRightCandidate))
                {
                    if (SceneSingleton<GameCommon>.Instance.IsTournamentFinal())
                    {
                        sPointMessage = UnityUtils.getTranslation("gameplay/pointChamp");
                    }
                    else
                    {
                        sPointMessage = UnityUtils.getTranslation("gameplay/pointMatch");
                    }

                    SceneSingleton<InGameUI>.Instance.ShowKeptMessage(sPointMessage, bLeftCandidate ? InGameUI.KeptMessageSide.Left : InGameUI.KeptMessageSide.Right);
                    m_leftTeamHadMatchPoint = m_leftTeamHadMatchPoint || bLeftCandidate;
                    m_rightTeamHadMatchPoint = m_rightTeamHadMatchPoint || bRightCandidate;
                }
                else
                {
                    sPointMessage = UnityUtils.getTranslation("gameplay/pointSet");
                    SceneSingleton<InGameUI>.Instance.ShowKeptMessage(sPointMessage, bLeftCandidate? InGameUI.KeptMessageSide.Left : InGameUI.KeptMessageSide.Right);
                }
            }
        }

        // The important-point message is announced only when it differs from the last one, so a
        // run of match points shows it once; an empty message resets the memory.
        if (sPointMessage.Length > 0 && !sPointMessage.Equals(m_lastPointMessage))
        {
            showMessage(sPointMessage, eMatchMessageType.ImportantPoint);
        }

        m_lastPointMessage = sPointMessage;

        // CHANGE SERVER IF FORGOT TO CHANGE IN ADVANCE
        if (m_bLeftWinsLast != _bLeftWins)
        {
            switchServingPlayer(_bLeftWins? eActiveZone.Right : eActiveZone.Left);
        }        

        m_bLeftWinsLast = _bLeftWins;
        
        // Passes control from the running game to the end-of-point states.
        StatesManager.Instance.SetMachineEnabled("Game", false);
        StatesManager.Instance.SetMachineEnabled("EndPoint", true);        
    }

    public void stopPlayerActions()
    {
        // Only the first four entries of the player list are checked, and only AI players are
        // stopped.
        for (int i = 0; i < 4; i++)
        {
            if (m_aoAllPlayers[i].m_iTeam == eTeam.AIs)
            {
                m_aoAllPlayers[i].stopActions();
            }
        }
    }

    public void setPlayersEndMatch()
    {
        for (int i = 0; i < 4; i++)
        {
            if (m_aoAllPlayers[i].m_iZone == eActiveZone.Left)
            {
                // Moods follow the set count; with equal sets the left team gets Lost and the
                // right team gets Win.
                m_aoAllPlayers[i].m_iMood = (m_iLeftSets > m_iRightSets) ? ePlayerMood.Win : ePlayerMood.Lost;
            }
            else
            {
                m_aoAllPlayers[i].m_iMood = (m_iLeftSets > m_iRightSets) ? ePlayerMood.Lost : ePlayerMood.Win;
            }
            // Every one of the first four players enters the end-of-match game state.
            m_aoAllPlayers[i].changeGameState("endMatch", false);
        }
    }

    void switchServingPlayer(eActiveZone _iTeam)
    {
        if (_iTeam == eActiveZone.Left)
        {
            // Toggles between 0 and 1, which index the two team members in resetPoint.
            m_iLeftPlayerServing = (m_iLeftPlayerServing + 1) % 2;
        }
        else
        {
            m_iRightPlayerServing = (m_iRightPlayerServing + 1) % 2;
        }
    }

    bool isMatchOrSetPoint(bool _bLeftCandidate, bool _bRightCandidate)
    {
        // A candidate's point is a match point when its team needs only one more set; if two sets
        // win the match, a team with one set holds a match point.
        if ((_bLeftCandidate && m_iLeftSets == SceneSingleton<GameCommon>.Instance.setsToWin() - 1) || (_bRightCandidate && m_iRightSets == SceneSingleton<GameCommon>.Instance.setsToWin() - 1))
            return true;

        return false;
    }

    void endSetOrMatch()
    {        
        // The higher score takes the set; an equal score counts for the right side.
        if (m_iLeftScore > m_iRightScore)
        {
            m_iLeftSets++;
        }
        else
        {
            m_iRightSets++;
        }

        // Achievements here need a human on the relevant side, which is a player whose
        // m_iPlayerIndex is zero or more.
        if (m_iLeftScore >= 25 || m_iRightScore >= 25)
        {
            StateMachineSingleton<AchievementsManager>.Instance.CheckAchievements(AchievementType.TOO_LONG);
        }

        // EZ_GAME: a team with a human won the set while the other side scored zero.
        if ((m_iRightScore == 0 && (m_aoTeamLeft[0].m_iPlayerIndex >= 0 || m_aoTeamLeft[1].m_iPlayerIndex >= 0)) ||
            (m_iLeftScore == 0 && (m_aoTeamRight[0].m_iPlayerIndex >= 0 || m_aoTeamRight[1].m_iPlayerIndex >= 0)))
        {
            StateMachineSingleton<AchievementsManager>.Instance.CheckAchievements(AchievementType.EZ_GAME);
        }

        // The achievement checks below run only when the match has been won.
        if (isEndMatch())
        {
            // COMEBACK: the match winner's opponents had held a match point earlier in the match.
            if ((m_iLeftSets > m_iRightSets && m_rightTeamHadMatchPoint && (m_aoTeamLeft[0].m_iPlayerIndex >= 0 || m_aoTeamLeft[1].m_iPlayerIndex >= 0)) ||
                (m_iLeftSets < m_iRightSets && m_leftTeamHadMatchPoint && (m_aoTeamRight[0].m_iPlayerIndex >= 0 || m_aoTeamRight[1].m_iPlayerIndex >= 0)))
            {
                StateMachineSingleton<AchievementsManager>.Instance.CheckAchievements(AchievementType.COMEBACK);
            }

            if (SceneSingleton<GameCommon>.Instance.m_iMode == eGameMode.QuickMatch)
            {
                // QUICKEST_GAME needs a quick match of one set to 11 points won by a side with a
                // human.
                if (SceneSingleton<GameCommon>.Instance.Sets == 1 && SceneSingleton<GameCommon>.Instance.Points == 11)
                {
                    if ((m_iLeftSets > m_iRightSets && (m_aoTeamLeft[0].m_iPlayerIndex >= 0 || m_aoTeamLeft[1].m_iPlayerIndex >= 0)) ||
                        (m_iLeftSets < m_iRightSets && (m_aoTeamRight[0].m_iPlayerIndex >= 0 || m_aoTeamRight[1].m_iPlayerIndex >= 0)))                    
                    {
                        StateMachineSingleton<AchievementsManager>.Instance.CheckAchievements(AchievementType.QUICKEST_GAME);
                    }                    
                }

                // FRIENDS needs both members of one team to be human; FALSE_FRIENDS needs at least
                // one human on each team.
                if ((m_aoTeamLeft[0].m_iPlayerIndex >= 0 && m_aoTeamLeft[1].m_iPlayerIndex >= 0) ||
                    (m_aoTeamRight[0].m_iPlayerIndex >= 0 && m_aoTeamRight[1].m_iPlayerIndex >= 0))
                {
                    StateMachineSingleton<AchievementsManager>.Instance.CheckAchievements(AchievementType.FRIENDS);
                }
                
                if (m_aoTeamLeft[0].m_iPlayerIndex >= 0 || m_aoTeamLeft[1].m_iPlayerIndex >= 0)
                {
                    if (m_aoTeamRight[0].m_iPlayerIndex >= 0 || m_aoTeamRight[1].m_iPlayerIndex >= 0)
                    {
                        StateMachineSingleton<AchievementsManager>.Instance.CheckAchievements(AchievementType.FALSE_FRIENDS);
                    }
                }
            }

            if (SceneSingleton<GameCommon>.Instance.IsBlastMode())
            {
                // CRAZY_PARTY needs more than one blast element and more than one player; the
                // single-element achievements depend on which one element is on.
                if (SceneSingleton<GameCommon>.Instance.m_aiSuperBlastElements.Count > 1
                    && SceneSingleton<RewiredManager>.Instance.GetPlayerCount() > 1)
                {
                    StateMachineSingleton<AchievementsManager>.Instance.CheckAchievements(AchievementType.CRAZY_PARTY);
                }

                if (SceneSingleton<GameCommon>.Instance.m_aiSuperBlastElements.Count == 1)
                {
                    if (SceneSingleton<GameCommon>.Instance.m_aiSuperBlastElements.Contains(eSuperBlastElement.Chicken))
                    {
                        StateMachineSingleton<AchievementsManager>.Instance.CheckAchievements(AchievementType.CHICKEN_BALL);
                    }
                    else if (SceneSingleton<GameCommon>.Instance.m_aiSuperBlastElements.Contains(eSuperBlastElement.Bomb))
                    {
                        StateMachineSingleton<AchievementsManager>.Instance.CheckAchievements(AchievementType.BOMBASTIC);
                    }
                    else if (SceneSingleton<GameCommon>.Instance.m_aiSuperBlastElements.Contains(eSuperBlastElement.IcyFloor))
                    {
                        StateMachineSingleton<AchievementsManager>.Instance.CheckAchievements(AchievementType.COOL_AND_COOL);
                    }
                    else if (SceneSingleton<GameCommon>.Instance.m_aiSuperBlastElements.Contains(eSuperBlastElement.Exhaustion))
                    {
                        StateMachineSingleton<AchievementsManager>.Instance.CheckAchievements(AchievementType.BAD_SHAPE);
                    }
                    else if (SceneSingleton<GameCommon>.Instance.m_aiSuperBlastElements.Contains(eSuperBlastElement.Max2Touches))
                    {
                        StateMachineSingleton<AchievementsManager>.Instance.CheckAchievements(AchievementType.STRICT_REFEREE);
                    }
                }

                StateMachineSingleton<AchievementsManager>.Instance.BlastMatchPlayed();
            }
        }

        // Sets were just incremented, so the sum minus one is the index of the set that has just
        // finished, marked as final.
        SceneSingleton<ScoreReport>.Instance.SetSetScore(m_iLeftSets + m_iRightSets - 1, m_iLeftScore, m_iRightScore, true);
        SceneSingleton<ScoreReport>.Instance.SetTotals(m_iLeftSets, m_iRightSets);

        // The next set starts without a remembered point message.
        m_lastPointMessage = string.Empty;
        
        if (isEndMatch())
        {            
            setPlayersEndMatch();

            // Streak data follows whether the left team won.
            if (SceneSingleton<GameCommon>.Instance.m_iMode == eGameMode.QuickMatch)
            {
                SceneSingleton<ScoreReport>.Instance.UpdateMatchesAndStreak((m_iLeftSets > m_iRightSets));
            }

            // The match count is increased and saved before the achievement stats are rechecked.
            SceneSingleton<DataManager>.Instance.m_saveData.m_matchesPlayed++;            
            SceneSingleton<DataManager>.Instance.SaveGame(false);
            StateMachineSingleton<AchievementsManager>.Instance.statChanged();
            StateMachineSingleton<AchievementsManager>.Instance.CheckAchievements(AchievementType.MATCHES_PLAYED);
        }

        
        // Both play states are turned off and the end-of-set state takes over.
        StatesManager.Instance.SetMachineEnabled("Game", false);
        StatesManager.Instance.SetMachineEnabled("EndPoint", false);        
        StatesManager.Instance.SetMachineEnabled("EndSet", true);
    }

    public void showEndSetOrMatchMessage()
    {
        if (isEndMatch())
        {
            // The winners' names go into WINNER1 and WINNER2 before the translation with
            // parameters is built; equal sets name the right team.
            if (m_iLeftSets > m_iRightSets)
            {
                SceneSingleton<LocalizationGlobalParameters>.Instance.SetParam("WINNER1", m_aoTeamLeft[0].PlayerName);
                SceneSingleton<LocalizationGlobalParameters>.Instance.SetParam("WINNER2", m_aoTeamLeft[1].PlayerName);
            }

            else
            {
                SceneSingleton<LocalizationGlobalParameters>.Instance.SetParam("WINNER1", m_aoTeamRight[0].PlayerName);
                SceneSingleton<LocalizationGlobalParameters>.Instance.SetParam("WINNER2", m_aoTeamRight[1].PlayerName);
            }

            showMessage(UnityUtils.getTranslationWithParams("gameplay/uiWin"), eMatchMessageType.MatchWon);

            // In story mode both story systems learn the result, and the scene counts as completed
            // only when the left team won.
            if (SceneSingleton<GameCommon>.Instance.IsStoryMode())
            {
                bool bLeftWonMatch = m_iLeftSets > m_iRightSets;
                SceneSingleton<InGameUI>.Instance.SetStoryWonMatch(bLeftWonMatch);
                SceneSingleton<StoryManager>.Instance.SetStoryWonMatch(bLeftWonMatch);
                SceneSingleton<StoryDialogManager>.Instance.CheckEndDialog();


                if (bLeftWonMatch)
                {
                    SceneSingleton<StoryManager>.Instance.SceneCompleted();
                }
            }
        }
        else
        {
            // For a set, winners are chosen by this set's score, with a tie naming the right team.
            if (m_iLeftScore > m_iRightScore)
            {
                SceneSingleton<LocalizationGlobalParameters>.Instance.SetParam("WINNER1", m_aoTeamLeft[0].PlayerName);
                SceneSingleton<LocalizationGlobalParameters>.Instance.SetParam("WINNER2", m_aoTeamLeft[1].PlayerName);
            }            
            else
            {
                SceneSingleton<LocalizationGlobalParameters>.Instance.SetParam("WINNER1", m_aoTeamRight[0].PlayerName);
                SceneSingleton<LocalizationGlobalParameters>.Instance.SetParam("WINNER2", m_aoTeamRight[1].PlayerName);
            }

            showMessage(UnityUtils.getTranslationWithParams("gameplay/uiSetFor"), eMatchMessageType.SetWon);
        }     
    }

    public void showMessage(string _sMessage, eMatchMessageType _iType)
    {
        // Empty messages are dropped, so callers can pass an empty string for no message.
        if (_sMessage != string.Empty)
        {
            SceneSingleton<InGameUI>.Instance.AddInGameMessage(_sMessage, _iType);
        }
    }

    public int getRandomHumanPlayer(List<PlayerEntity> _aoTeam)
    {
        // Collects indices of human team members and returns one at random; Random.Range with ints
        // excludes the upper bound.
        m_aiPlayersList.Clear();

        for (int i = 0; i < _aoTeam.Count; i++)
        {
            if (_aoTeam[i].m_iTeam == eTeam.Players)
            {
                m_aiPlayersList.Add(i);
            }
        }

        if (m_aiPlayersList.Count == 0)
        {
            // With no human on the team, any member index is picked.
            return UnityEngine.Random.Range(0, _aoTeam.Count);
        }

        return m_aiPlayersList[UnityEngine.Random.Range(0, m_aiPlayersList.Count)];
    }   

    public void initializePlayerStatesOnServe(PlayerEntity _oServingPlayer)
    {
        for (int i = 0; i < m_aoAllPlayers.Count; i++)
        {
            // The server enters "serve" and every other player, on both teams, enters "playing".
            if (m_aoAllPlayers[i] == _oServingPlayer)
            {
                m_aoAllPlayers[i].changeGameState("serve", true);
            }
            else
            {
                m_aoAllPlayers[i].changeGameState("playing", true);
            }
        }
    }

    public void prepareBallToServe(eActiveZone _iZone)
    {
        // The ball is made idle, not grounded and not spinning before it is placed.
        GameBox.m_oBall.changeGlobalState("idle");
        GameBox.m_oBall.m_bGrounded = false;
        GameBox.m_oBall.stopRotation();

        if (_iZone == eActiveZone.Left)
        {
            GameBox.m_oBall.m_iZone = eActiveZone.Left;
            GameBox.m_oBall.transform.position = m_oBallTakeoutPos.transform.position;
        }
        else
        {            
            GameBox.m_oBall.m_iZone = eActiveZone.Right;
            // The right side uses the same takeout point mirrored through the court centre.
            GameBox.m_oBall.transform.position = adaptRelativePositionToRight(m_oBallTakeoutPos.transform.position);
        }
    }

    public void resetPoint()
    {
        CrowdManager.Instance.resetPoint();

        // Clears the ball's last net collision time so a new point does not inherit the old one.
        BallVsNetCollision oBallVsNet = GameBox.m_oBall.GetComponentInChildren<BallVsNetCollision>();
        oBallVsNet.m_fLastCollision = 0.0f;

        updateScoreTexts();
        updateSetTexts();

        // Touch counts, last toucher, end-point flag and block flag all return to their
        // start-of-point values, which hitBall relies on to treat the next touch as the serve.
        m_bAboutToServe = true;
        m_iZoneHitsLeft = 0;
        m_iZoneHitsRight = 0;
        m_oLastPlayer = null;     
        m_bEndPoint.setValue(false);
        m_bLastHitWasBlock = false;

        // The team that won the last point serves, using its current server index.
        if (m_bLeftWinsLast)
        {
            int iSelected = m_iLeftPlayerServing;

            // Both teams are indexed with the same i, so they must be the same size.
            for (int i = 0; i < m_aoTeamLeft.Count; i++)
            {
                if (i == iSelected)
                {
                    m_oServingPlayer = m_aoTeamLeft[i];
                    m_aoTeamLeft[i].preResetPoint();
                    // The serve states are set for all players before the server is moved, inside
                    // its pre and post reset calls; the other players get their own reset calls in
                    // this loop.
                    initializePlayerStatesOnServe(m_aoTeamLeft[i]);
                    m_aoTeamLeft[i].transform.position = m_oTakeoutPos.transform.position;
                    m_aoTeamLeft[i].postResetPoint();
                    // Passing true for a zone change keeps setActiveMark from swapping control on
                    // a serve.
                    setActiveMark(m_aoTeamLeft, i, true);
                }
                else
                {
                    m_aoTeamLeft[i].preResetPoint();
                    m_aoTeamLeft[i].transform.position = m_oAttack2Pos.transform.GetChild(i).position;
                    m_aoTeamLeft[i].postResetPoint();
                }

                // The receiving team takes the Front0 defending spots, mirrored for the right
                // side.
                m_aoTeamRight[i].transform.position = adaptRelativePositionToRight(m_oDefend2PosFront0.transform.GetChild(i).position);
                m_aoTeamRight[i].preResetPoint();
                m_aoTeamRight[i].postResetPoint();
            }
        }
        else
        {
            for (int i = 0; i < m_aoTeamRight.Count; i++)
            {
                if (i == m_iRightPlayerServing)
                {
                    m_oServingPlayer = m_aoTeamRight[i];
                    m_aoTeamRight[i].preResetPoint();
                    initializePlayerStatesOnServe(m_aoTeamRight[i]);
                    // Right-side positions are the left-side points mirrored through the centre.
                    m_aoTeamRight[i].transform.position = adaptRelativePositionToRight(m_oTakeoutPos.transform.position);
                    m_aoTeamRight[i].postResetPoint();
                    setActiveMark(m_aoTeamRight, i, true);
                }
                else
                {
                    m_aoTeamRight[i].preResetPoint();
                    m_aoTeamRight[i].transform.position = adaptRelativePositionToRight(m_oAttack2Pos.transform.GetChild(i).position);
                    m_aoTeamRight[i].postResetPoint();
                }

                m_aoTeamLeft[i].transform.position = m_oDefend2PosFront0.transform.GetChild(i).position;
                m_aoTeamLeft[i].preResetPoint();
                m_aoTeamLeft[i].postResetPoint();                
            }
        }

        // SuperBlast state resets after every player is placed.
        SceneSingleton<SuperBlastManager>.Instance.resetPoint();
    }

    public void setActiveMark(List<PlayerEntity> _aoPlayers, int _i, bool _bChangeZone)
    {
        PlayerEntity oP = _aoPlayers[_i];
        // Places the mark at the player and sets that player as its target to follow.
        m_oSetActivaMarkAt.m_oT.m_oT.position = oP.transform.position;
        m_oSetActivaMarkAt.m_oTarget.m_oT = oP.transform;
        m_oActivePlayer = oP;

        // A control swap is checked only when the zone does not change and the chosen player is
        // not human; which side is checked is decided by the first list entry's zone.
        if (!_bChangeZone && _aoPlayers[_i].m_iTeam != eTeam.Players)
        {
            // if left zone has a LOCAL player
            if (_aoPlayers[0].m_iZone == eActiveZone.Left)
            {
                // SWAP DONE WHEN LOCAL GUY OF LEFT TEAM LOOSE THE SERVICE                            
                if (SceneSingleton<GameCommon>.Instance.m_bLeftControlledBy1)
                {
                    swap1PlayerControlledTeam(m_aoTeamLeft);
                }
            }
            else // // if right zone has a LOCAL player
            {
                // SWAP DONE WHEN LOCAL GUY OF RIGT TEAM LOOSE THE SERVICE            
                if (SceneSingleton<GameCommon>.Instance.m_bRightControlledBy1)
                {
                    swap1PlayerControlledTeam(m_aoTeamRight);
                }
            }
        }
    }

    void swap1PlayerControlledTeam(List<PlayerEntity> _aoPlayers)
    {
        // Acts only when one member is human and the other is not.
        if (_aoPlayers[0].m_iTeam != _aoPlayers[1].m_iTeam)
        {
            PlayerEntity oNewPlayer, oNewAI;

            // EXCHANGE PLAYER FOR AI
            if (_aoPlayers[0].m_iTeam == eTeam.Players)
            {
                oNewAI = _aoPlayers[0];
                oNewPlayer = _aoPlayers[1];
            }
            else
            {
                oNewAI = _aoPlayers[1];
                oNewPlayer = _aoPlayers[0];
            }

            oNewPlayer.m_iTeam = eTeam.Players;
            // The AI takes over the human's player index, and the old human gets -1, which is how
            // AI players are marked elsewhere in this class.
            oNewPlayer.m_iPlayerIndex = oNewAI.m_iPlayerIndex;            

            oNewAI.m_iTeam = eTeam.AIs;
            oNewAI.m_iPlayerIndex = -1;

            // Both are rebuilt for their new roles before input is locked on the new human's
            // index.
            oNewPlayer.initializePlayerOrAI();
            oNewAI.initializePlayerOrAI();

            SceneSingleton<RewiredManager>.Instance.LockPlayerInputs(RewiredManager.eLockLevel.PlayerControls, oNewPlayer.m_iPlayerIndex);
        }
    }

    public Vector3 adaptRelativePositionToRight(Vector3 _vPos)
    {
        // Mirrors through the court centre; (3, 1, 2) becomes (-3, 1, -2), and y is kept.
        _vPos.x = -_vPos.x;
        _vPos.z = -_vPos.z;
        return _vPos;
    }

    // WITHOUT EXTRA TIE-BREAK SETS
    public bool isEndMatch()
    {
        // The match is over when either side's set count equals the sets needed to win.
        return (m_iLeftSets == SceneSingleton<GameCommon>.Instance.setsToWin() || m_iRightSets == SceneSingleton<GameCommon>.Instance.setsToWin()) ;
    }

    public bool isTournamentEndMatch()
    {
        return SceneSingleton<GameCommon>.Instance.IsTournament() && isEndMatch();
    }

    public void restart()
    {
        m_iLeftScore = 0;
        m_iRightScore = 0;        
        // The first server is chosen at random, because resetPoint reads m_bLeftWinsLast.
        m_bLeftWinsLast = UnityEngine.Random.value < 0.5f;
        resetPoint();
        m_bEndPoint.setValue(false);
        m_fGameTime = 0.0f;
        m_fLastPlayerHit = 0.0f;
        m_leftTeamHadMatchPoint = false;
        m_rightTeamHadMatchPoint = false;

        for (int i = 0; i < m_aoAllPlayers.Count; ++i)
        {
            m_aoAllPlayers[i].m_fReadyToDoStuffAt = 0.0f;
        }

        // Set counts and the score report are cleared only after a finished match, so a restart
        // between sets keeps them.
        if (isEndMatch())
        {
            m_iLeftSets = 0;
            m_iRightSets = 0;
            updateSetTexts();

            SceneSingleton<ScoreReport>.Instance.ResetValues();
        }

        SceneSingleton<InGameUI>.Instance.SetScoreboardVisible(false, true);

        SceneSingleton<AudioManager>.Instance.stopAllSounds();
        StageData oStage = FindObjectOfType<StageData>();

        // The stage song is played only if it is not already the current song.
        if (SceneSingleton<AudioManager>.Instance.m_oCurrentSong != oStage.m_oSong)
        {
            SceneSingleton<AudioManager>.Instance.playSong(oStage.m_oSong);
        }
    }

    public void LoadMainMenu()
    {
        StateMachineSingleton<LoadingManager>.Instance.LoadLevel(Scenes.MAINMENU);
    }

    public void SetDemoPlayerNames()
    {
        // Team 0 is the left team and team 1 the right; the score index is team * 2 + idx, so the
        // right team's second player is 3.
        for (int team = 0; team < 2; ++team)
        {
            for (int idx = 0; idx < 2; ++idx)
            {
                PlayerEntity oPlayer = team == 0 ? StateMachineSingleton<MatchManager>.Instance.m_aoTeamLeft[idx] : StateMachineSingleton<MatchManager>.Instance.m_aoTeamRight[idx];
                string sName = oPlayer.GetComponent<Avatar>().GetName();
                oPlayer.PlayerName = sName;
                // " CPU" is added only to the scoreboard name; PlayerName keeps the avatar name.
                if (oPlayer.m_iPlayerIndex == -1)
                {
                    sName += " CPU";
                }
                int iScoreIndex = team * 2 + idx;
                SceneSingleton<ScoreReport>.Instance.SetPlayerName(iScoreIndex, sName);
            }
        }
    }
}
