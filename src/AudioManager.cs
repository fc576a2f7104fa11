/*
 * Plays sound effects, music, UI sounds and voice lines through a pool of 2D AudioSources routed
 * into groups of a MainMixer loaded from Resources, and keeps user volume settings in PlayerPrefs
 * as JSON. Sounds are looked up by SoundName in a dictionary built from the registered
 * AudioLibrary objects. Each PlaySound call takes a pooled source, applies its play-type rule to
 * instances already playing, records a SoundInstance and starts a SoundWait coroutine that plays
 * the clip and marks the instance done. Update clears done instances, which returns their sources
 * to the pool. Awake must run before any playback, since it sets up the mixer, groups, base
 * volumes and instance list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;
using Newtonsoft.Json;
using System.Linq;

/*
    Audio Manager

    Handle Playing and Asset Loading of sfx, bgm, vocals
 */

[DefaultExecutionOrder(-100)]
public class AudioManager : MonoBehaviour {
    static bool firstInit = true;

    /// <summary>
    /// Static table from each SoundName to an asset path under Assets/Audio; UNDEFINED maps to
    /// null. Playback in this class does not read it and goes through soundLibrary instead.
    /// </summary>
    public static Dictionary<SoundName, string> soundNameDictionary = new Dictionary<SoundName, string> {
        {SoundName.UNDEFINED                    , null},
		{SoundName.AMI_DEMANDE_ENVOYEE          , "Assets/Audio/SoundDesign_Beta/_UI_principale/Ami_demande_envoyee.wav"},
		{SoundName.AMI_DEMANDE_REÇUE            , "Assets/Audio/SoundDesign_Beta/_UI_principale/Ami_demande_reçue.wav"},
		{SoundName.AMI_NOUVEL_AMI               , "Assets/Audio/SoundDesign_Beta/_UI_principale/Ami_nouvel_ami.wav"},
		{SoundName.ANGRY_1                      , "Assets/Audio/SoundDesign_Beta/_Scenario/angry_1.wav"},
		{SoundName.ANGRY_2                      , "Assets/Audio/SoundDesign_Beta/_Scenario/angry_2.wav"},
		{SoundName.ANGRY_3                      , "Assets/Audio/SoundDesign_Beta/_Scenario/angry_3.wav"},
		{SoundName.APPARITION_MENU              , "Assets/Audio/SoundDesign_Beta/_UI_principale/Apparition_menu.wav"},
		{SoundName.APPARITION_OBJET             , "Assets/Audio/SoundDesign_Beta/_Shop/Apparition_objet.wav"},
		{SoundName.APPARITION_PLANTE1           , "Assets/Audio/SoundDesign_Beta/_Shop/Apparition_plante1.wav"},
		{SoundName.APPARITION_PLANTE2           , "Assets/Audio/SoundDesign_Beta/_Shop/Apparition_plante2.wav"},
		{SoundName.BLOB_EPARGNE                 , "Assets/Audio/SoundDesign_Beta/TapTobaCrabe/Blob_epargne.wav"},
		{SoundName.BLOB_EXPLIQUE_1              , "Assets/Audio/SoundDesign_Beta/_Scenario/blob_explique_1.wav"},
		{SoundName.BLOB_EXPLIQUE_2              , "Assets/Audio/SoundDesign_Beta/_Scenario/blob_explique_2.wav"},
		{SoundName.BLOB_EXPLIQUE_3              , "Assets/Audio/SoundDesign_Beta/_Scenario/blob_explique_3.wav"},
		{SoundName.BLOB_FRAPPE                  , "Assets/Audio/SoundDesign_Beta/TapTobaCrabe/Blob_frappe.wav"},
		{SoundName.BLOB_NORMAL                  , "Assets/Audio/SoundDesign_Beta/TapTobaCrabe/Blob_normal.wav"},
		{SoundName.BOSS_MANQUE                  , "Assets/Audio/SoundDesign_Beta/TapTobaCrabe/Boss_manque.wav"},
		{SoundName.BOUTON_CRAQUAGE              , "Assets/Audio/SoundDesign_Beta/_UI_principale/Bouton_craquage.wav"},
		{SoundName.BOUTON_CRAVING               , "Assets/Audio/SoundDesign_Beta/_UI_principale/Bouton_craving.wav"},
		{SoundName.BTN_ACHAT_DOWN               , "Assets/Audio/SoundDesign_Beta/_Shop/Btn_achat_down.wav"},
		{SoundName.BTN_MENU_DOWN                , "Assets/Audio/SoundDesign_Beta/_UI_principale/Btn_menu_down.wav"},
		{SoundName.BTN_MULTIPLICATEUR           , "Assets/Audio/SoundDesign_Beta/_UI_principale/Btn_multiplicateur.wav"},
		{SoundName.BTN_START_MINIJEU            , "Assets/Audio/SoundDesign_Beta/_UI_principale/Btn_start_minijeu.wav"},
		{SoundName.CHAT_BOITPAILLE              , "Assets/Audio/SoundDesign_Beta/SmoothieCombo/Chat_BoitPaille.wav"},
		{SoundName.CHAT_BOITSMOOTHIE            , "Assets/Audio/SoundDesign_Beta/SmoothieCombo/Chat_BoitSmoothie.wav"},
		{SoundName.CHAT_CHARGE                  , "Assets/Audio/SoundDesign_Beta/Boxe/Chat_charge.wav"},
		{SoundName.CHAT_DESEQUILIBRE            , "Assets/Audio/SoundDesign_Beta/Yoga/Chat_desequilibre.wav"},
		{SoundName.CHAT_DESEQUILIBRE_2          , "Assets/Audio/SoundDesign_Beta/SmoothieCombo/Chat_desequilibre_2.wav"},
		{SoundName.CHAT_DESEQUILIBRE_3          , "Assets/Audio/SoundDesign_Beta/SmoothieCombo/Chat_desequilibre_3.wav"},
		{SoundName.CHAT_ELOIGNE                 , "Assets/Audio/SoundDesign_Beta/Yoga/Chat_eloigne.wav"},
		{SoundName.CHAT_EQUILIBRE               , "Assets/Audio/SoundDesign_Beta/Yoga/Chat_equilibre.wav"},
		{SoundName.CHAT_EXCLAMATION             , "Assets/Audio/SoundDesign_Beta/Peche/Chat_exclamation.wav"},
		{SoundName.CHAT_EXPLIQUE1               , "Assets/Audio/SoundDesign_Beta/_Scenario/Chat_explique1.wav"},
		{SoundName.CHAT_EXPLIQUE2               , "Assets/Audio/SoundDesign_Beta/_Scenario/Chat_explique2.wav"},
		{SoundName.CHAT_FORCE_CANNEAPECHE       , "Assets/Audio/SoundDesign_Beta/Peche/Chat_Force_CanneAPeche.wav"},
		{SoundName.CHAT_FRAPPE                  , "Assets/Audio/SoundDesign_Beta/TapTobaCrabe/Chat_frappe.wav"},
		{SoundName.CHAT_FRAPPE_BERSERK          , "Assets/Audio/SoundDesign_Beta/Boxe/Chat_frappe_berserk.wav"},
		{SoundName.CHAT_FRAPPE_RATE             , "Assets/Audio/SoundDesign_Beta/Boxe/Chat_frappe_rate.wav"},
		{SoundName.CHAT_FRAPPECHARGE            , "Assets/Audio/SoundDesign_Beta/Boxe/Chat_frappeCharge.wav"},
		{SoundName.CHAT_FULL_BERSERK            , "Assets/Audio/SoundDesign_Beta/Boxe/Chat_full_berserk.wav"},
		{SoundName.CHAT_GENERAL                 , "Assets/Audio/SoundDesign_Beta/_General/Chat_general.wav"},
		{SoundName.CHAT_NINJA                   , "Assets/Audio/SoundDesign_Beta/Boxe/Chat_ninja.wav"},
		{SoundName.CHAT_OM                      , "Assets/Audio/SoundDesign_Beta/Yoga/Chat_Om.wav"},
		{SoundName.CHAT_OM_REVERB               , "Assets/Audio/SoundDesign_Beta/Yoga/Chat_Om_reverb.wav"},
		{SoundName.CHAT_PALLIER1                , "Assets/Audio/SoundDesign_Beta/_Combo_et_feedbacks/Chat_Pallier1.wav"},
		{SoundName.CHAT_PALLIER2                , "Assets/Audio/SoundDesign_Beta/_Combo_et_feedbacks/Chat_Pallier2.wav"},
		{SoundName.CHAT_PALLIER3                , "Assets/Audio/SoundDesign_Beta/_Combo_et_feedbacks/Chat_Pallier3.wav"},
		{SoundName.CHAT_PALLIER4                , "Assets/Audio/SoundDesign_Beta/_Combo_et_feedbacks/Chat_Pallier4.wav"},
		{SoundName.CHAT_PALLIER5                , "Assets/Audio/SoundDesign_Beta/_Combo_et_feedbacks/Chat_Pallier5.wav"},
		{SoundName.CHAT_PALLIER6                , "Assets/Audio/SoundDesign_Beta/_Combo_et_feedbacks/Chat_Pallier6.wav"},
		{SoundName.CHAT_POMPE                   , "Assets/Audio/SoundDesign_Beta/SmoothieCombo/Chat_pompe.wav"},
		{SoundName.CHAT_POMPEREMONTE            , "Assets/Audio/SoundDesign_Beta/SmoothieCombo/Chat_pompeRemonte.wav"},
		{SoundName.COMBO                        , "Assets/Audio/SoundDesign_Beta/_Combo_et_feedbacks/Combo.wav"},
		{SoundName.COMBOLOW                     , "Assets/Audio/SoundDesign_Beta/_Combo_et_feedbacks/ComboLow.wav"},
		{SoundName.COULEUR_PLANTE               , "Assets/Audio/SoundDesign_Beta/_Shop/Couleur_Plante.wav"},
		{SoundName.COURSE_FILET                 , "Assets/Audio/SoundDesign_Beta/Tourne-disque/Course_filet.wav"},
		{SoundName.COURSE_JOURS1_3              , "Assets/Audio/SoundDesign_Beta/Tourne-disque/Course_jours1-3.wav"},
		{SoundName.COURSE_JOURS30_222           , "Assets/Audio/SoundDesign_Beta/Tourne-disque/Course_jours30-222.wav"},
		{SoundName.COURSE_JOURS4_6              , "Assets/Audio/SoundDesign_Beta/Tourne-disque/Course_jours4-6.wav"},
		{SoundName.COURSE_JOURS7_30             , "Assets/Audio/SoundDesign_Beta/Tourne-disque/Course_jours7-30.wav"},
		{SoundName.COURSE_PAPILLON              , "Assets/Audio/SoundDesign_Beta/Tourne-disque/Course_papillon.wav"},
		{SoundName.CRABE_EPARGNE                , "Assets/Audio/SoundDesign_Beta/TapTobaCrabe/Crabe_epargne.wav"},
		{SoundName.CRABE_FRAPPE                 , "Assets/Audio/SoundDesign_Beta/TapTobaCrabe/Crabe_frappe.wav"},
		{SoundName.CRABE_NORMAL                 , "Assets/Audio/SoundDesign_Beta/TapTobaCrabe/Crabe_normal.wav"},
		{SoundName.DISPARITION_MENU             , "Assets/Audio/SoundDesign_Beta/_UI_principale/Disparition_menu.wav"},
		{SoundName.ECUREUIL_BRUIT               , "Assets/Audio/SoundDesign_Beta/_General/Ecureuil_bruit.wav"},
		{SoundName.ELEMENT_TERRE                , "Assets/Audio/SoundDesign_Beta/TapTobaCrabe/element_terre.wav"},
		{SoundName.FARMING_AUTO_PIECE           , "Assets/Audio/SoundDesign_Beta/_UI_principale/Farming_auto_piece.wav"},
		{SoundName.FARMING_PIECE                , "Assets/Audio/SoundDesign_Beta/_UI_principale/Farming_piece.wav"},
		{SoundName.FIERCE_1                     , "Assets/Audio/SoundDesign_Beta/_Scenario/fierce_1.wav"},
		{SoundName.FIERCE_2                     , "Assets/Audio/SoundDesign_Beta/_Scenario/fierce_2.wav"},
		{SoundName.FIERCE_3                     , "Assets/Audio/SoundDesign_Beta/_Scenario/fierce_3.wav"},
		{SoundName.FRAPPE_1                     , "Assets/Audio/SoundDesign_Beta/Boxe/Frappe_1.wav"},
		{SoundName.FRAPPE_2                     , "Assets/Audio/SoundDesign_Beta/Boxe/Frappe_2.wav"},
		{SoundName.FRAPPE_3                     , "Assets/Audio/SoundDesign_Beta/Boxe/Frappe_3.wav"},
		{SoundName.FRAPPE_RATE                  , "Assets/Audio/SoundDesign_Beta/Boxe/Frappe_rate.wav"},
		{SoundName.FRUIT_EXPLOSION1             , "Assets/Audio/SoundDesign_Beta/SmoothieCombo/Fruit_explosion1.wav"},
		{SoundName.FRUIT_EXPLOSION2             , "Assets/Audio/SoundDesign_Beta/SmoothieCombo/Fruit_explosion2.wav"},
		{SoundName.FRUIT_EXPLOSION3             , "Assets/Audio/SoundDesign_Beta/SmoothieCombo/Fruit_explosion3.wav"},
		{SoundName.FRUIT_EXPLOSION4             , "Assets/Audio/SoundDesign_Beta/SmoothieCombo/Fruit_explosion4.wav"},
		{SoundName.FRUIT_MAUVAIS                , "Assets/Audio/SoundDesign_Beta/SmoothieCombo/Fruit_mauvais.wav"},
		{SoundName.HAPPY_1                      , "Assets/Audio/SoundDesign_Beta/_Scenario/happy_1.wav"},
		{SoundName.HAPPY_2                      , "Assets/Audio/SoundDesign_Beta/_Scenario/happy_2.wav"},
		{SoundName.HAPPY_3                      , "Assets/Audio/SoundDesign_Beta/_Scenario/happy_3.wav"},
		{SoundName.JAUGE_PAPILLON_MANQUE        , "Assets/Audio/SoundDesign_Beta/Tourne-disque/Jauge_papillon_manque.wav"},
		{SoundName.LETTRE_COMPLET               , "Assets/Audio/SoundDesign_Beta/Montgolfiere/Lettre_complet.wav"},
		{SoundName.LETTRE_RECUP                 , "Assets/Audio/SoundDesign_Beta/Montgolfiere/Lettre_recup.wav"},
		{SoundName.MACHINE_EXPULSEFRUIT         , "Assets/Audio/SoundDesign_Beta/SmoothieCombo/Machine_ExpulseFruit.wav"},
		{SoundName.MACHINE_FERMETURECOUVERCLE   , "Assets/Audio/SoundDesign_Beta/SmoothieCombo/Machine_FermetureCouvercle.wav"},
		{SoundName.MACHINE_OUVERTURECOUVERCLE   , "Assets/Audio/SoundDesign_Beta/SmoothieCombo/Machine_OuvertureCouvercle.wav"},
		{SoundName.MACHINE_POMPE                , "Assets/Audio/SoundDesign_Beta/SmoothieCombo/Machine_pompe.wav"},
		{SoundName.MENU_THEME                   , "Assets/Audio/SoundDesign_Beta/_UI_principale/Menu_theme.mp3"},
		{SoundName.MESSAGE_RECU                 , "Assets/Audio/SoundDesign_Beta/_UI_principale/Message_recu.wav"},
		{SoundName.MONGOLFIERE_NAGEOIRE_LENT    , "Assets/Audio/SoundDesign_Beta/Montgolfiere/Mongolfiere_nageoire_lent.wav"},
		{SoundName.MONGOLFIERE_NAGEOIRE_RAPIDE  , "Assets/Audio/SoundDesign_Beta/Montgolfiere/Mongolfiere_nageoire_rapide.wav"},
		{SoundName.MOTIVATED_1                  , "Assets/Audio/SoundDesign_Beta/_Scenario/motivated_1.wav"},
		{SoundName.MOTIVATED_2                  , "Assets/Audio/SoundDesign_Beta/_Scenario/motivated_2.wav"},
		{SoundName.MOTIVATED_3                  , "Assets/Audio/SoundDesign_Beta/_Scenario/motivated_3.wav"},
		{SoundName.MULOT_BRUIT                  , "Assets/Audio/SoundDesign_Beta/_General/Mulot_bruit.wav"},
		{SoundName.MUSIQUE_ACTIVITE_1           , "Assets/Audio/SoundDesign_Beta/Tourne-disque/Musique_activite_1.mp3"},
		{SoundName.MUSIQUE_ACTIVITE_2           , "Assets/Audio/SoundDesign_Beta/Montgolfiere/Musique_activite_2.mp3"},
		{SoundName.MUSIQUE_ACTIVITE_3           , "Assets/Audio/SoundDesign_Beta/TapTobaCrabe/Musique_activite_3.mp3"},
		{SoundName.MUSIQUE_ACTIVITE_4           , "Assets/Audio/SoundDesign_Beta/Yoga/Musique_activite_4.mp3"},
		{SoundName.MUSIQUE_ACTIVITE_5           , "Assets/Audio/SoundDesign_Beta/Boxe/Musique_activite_5.mp3"},
		{SoundName.MUSIQUE_ACTIVITE_6           , "Assets/Audio/SoundDesign_Beta/Peche/Musique_activite_6.mp3"},
		{SoundName.MUSIQUE_ACTIVITE_7           , "Assets/Audio/SoundDesign_Beta/SmoothieCombo/Musique_activite_7.mp3"},
		{SoundName.MUSIQUE_PRINCIPALE           , "Assets/Audio/SoundDesign_Beta/_General/Musique_principale.mp3"},
		{SoundName.OISEAU_CHANT1                , "Assets/Audio/SoundDesign_Beta/_General/Oiseau_chant1.wav"},
		{SoundName.OISEAU_CHANT2                , "Assets/Audio/SoundDesign_Beta/_General/Oiseau_chant2.wav"},
		{SoundName.OISEAU_VOLE                  , "Assets/Audio/SoundDesign_Beta/_General/Oiseau_vole.wav"},
		{SoundName.PAPILLON_MANQUE              , "Assets/Audio/SoundDesign_Beta/Tourne-disque/Papillon_manque.wav"},
		{SoundName.PECHE_AMBIANCE               , "Assets/Audio/SoundDesign_Beta/Peche/Peche_ambiance.mp3"},
		{SoundName.PECHE_BOUCHON                , "Assets/Audio/SoundDesign_Beta/Peche/Peche_Bouchon.wav"},
		{SoundName.PECHE_BOUCHONCOULE           , "Assets/Audio/SoundDesign_Beta/Peche/Peche_BouchonCoule.wav"},
		{SoundName.PECHE_CANNEPLIE              , "Assets/Audio/SoundDesign_Beta/Peche/Peche_cannePlie.wav"},
		{SoundName.PECHE_ECLABOUSSURE           , "Assets/Audio/SoundDesign_Beta/Peche/Peche_eclaboussure.wav"},
		{SoundName.PECHE_EXCLAMATION            , "Assets/Audio/SoundDesign_Beta/Peche/Peche_exclamation.wav"},
		{SoundName.PECHE_FIL                    , "Assets/Audio/SoundDesign_Beta/Peche/Peche_fil.wav"},
		{SoundName.PHASE_SPECIALE               , "Assets/Audio/SoundDesign_Beta/_UI_principale/Phase_speciale.wav"},
		{SoundName.POPUP_SUCCES                 , "Assets/Audio/SoundDesign_Beta/_UI_principale/Popup_succes.wav"},
		{SoundName.SAD_1                        , "Assets/Audio/SoundDesign_Beta/_Scenario/sad_1.wav"},
		{SoundName.SAD_2                        , "Assets/Audio/SoundDesign_Beta/_Scenario/sad_2.wav"},
		{SoundName.SAD_3                        , "Assets/Audio/SoundDesign_Beta/_Scenario/sad_3.wav"},
		{SoundName.SCENARIO_PRINCIPAL           , "Assets/Audio/SoundDesign_Beta/_Scenario/Scenario_principal.wav"},
		{SoundName.SEQUENCE_OVER                , "Assets/Audio/SoundDesign_Beta/SmoothieCombo/Sequence_Over.wav"},
		{SoundName.SHINE                        , "Assets/Audio/SoundDesign_Beta/_UI_principale/Shine.wav"},
		{SoundName.SON_AMBIANCE_1               , "Assets/Audio/SoundDesign_Beta/_General/Son_ambiance_1.wav"},
		{SoundName.SON_AMBIANCE_2               , "Assets/Audio/SoundDesign_Beta/_General/Son_ambiance_2.wav"},
		{SoundName.SON_AMBIANCE_3               , "Assets/Audio/SoundDesign_Beta/_General/Son_ambiance_3.wav"},
		{SoundName.SON_AMBIANCE_4               , "Assets/Audio/SoundDesign_Beta/_General/Son_ambiance_4.wav"},
		{SoundName.SON_AMBIANCE_BOUCLE          , "Assets/Audio/SoundDesign_Beta/_General/Son_ambiance_boucle.wav"},
		{SoundName.SULK_MAD_1                   , "Assets/Audio/SoundDesign_Beta/_Scenario/sulk_mad_1.wav"},
		{SoundName.SULK_MAD_2                   , "Assets/Audio/SoundDesign_Beta/_Scenario/sulk_mad_2.wav"},
		{SoundName.SULK_MAD_3                   , "Assets/Audio/SoundDesign_Beta/_Scenario/sulk_mad_3.wav"},
		{SoundName.SUPPLYING_1                  , "Assets/Audio/SoundDesign_Beta/_Scenario/supplying_1.wav"},
		{SoundName.SUPPLYING_2                  , "Assets/Audio/SoundDesign_Beta/_Scenario/supplying_2.wav"},
		{SoundName.SUPPLYING_3                  , "Assets/Audio/SoundDesign_Beta/_Scenario/supplying_3.wav"},
		{SoundName.TOXICO_SURPRISED_1           , "Assets/Audio/SoundDesign_Beta/_Scenario/toxico_surprised_1.wav"},
		{SoundName.TOXICO_SURPRISED_2           , "Assets/Audio/SoundDesign_Beta/_Scenario/toxico_surprised_2.wav"},
		{SoundName.TOXICO_SURPRISED_3           , "Assets/Audio/SoundDesign_Beta/_Scenario/toxico_surprised_3.wav"},
		{SoundName.VERYHAPPY_1                  , "Assets/Audio/SoundDesign_Beta/_Scenario/veryhappy_1.wav"},
		{SoundName.VERYHAPPY_2                  , "Assets/Audio/SoundDesign_Beta/_Scenario/veryhappy_2.wav"},
		{SoundName.VERYHAPPY_3                  , "Assets/Audio/SoundDesign_Beta/_Scenario/veryhappy_3.wav"},
		{SoundName.WHOOSH_IN                    , "Assets/Audio/SoundDesign_Beta/_UI_principale/Whoosh_in.wav"},
		{SoundName.WHOOSH_OUT                   , "Assets/Audio/SoundDesign_Beta/_UI_principale/Whoosh_out.wav"},
		{SoundName.WONDERING_THINKING_1         , "Assets/Audio/SoundDesign_Beta/_Scenario/wondering_thinking_1.wav"},
		{SoundName.WONDERING_THINKING_2         , "Assets/Audio/SoundDesign_Beta/_Scenario/wondering_thinking_2.wav"},
		{SoundName.WONDERING_THINKING_3         , "Assets/Audio/SoundDesign_Beta/_Scenario/wondering_thinking_3.wav"},
		{SoundName.YOGA_BOLTHIBETAIN            , "Assets/Audio/SoundDesign_Beta/Yoga/Yoga_BolThibetain.wav"},
		{SoundName.YOGA_OM                      , "Assets/Audio/SoundDesign_Beta/Yoga/Yoga_Om.wav"}
	};
 
    /// <summary>
    /// Set by the first Awake to run; any later AudioManager component destroys its own GameObject
    /// in Awake.
    /// </summary>
    protected static AudioManager _instance;
    /// <summary>
    /// Lazily creates the manager when none exists yet, so callers can use Instance without placing
    /// one in a scene.
    /// </summary>
    public static AudioManager Instance {
        get {
            if (_instance != null) return _instance;
        
            var go = new GameObject("AudioManager");
            // AddComponent on an active GameObject runs Awake at once, and Awake assigns
            // _instance, so the return below yields the new component rather than null.
            go.AddComponent<AudioManager>();
            
            return _instance;
        }
    }
    
    /// <summary>
    /// PlayerPrefs key under which the user's AudioSettings are stored as a JSON string.
    /// </summary>
    public static string AUDIO_SETTINGS_SAVEKEY = "AudioManager.settings";
    
    /// <summary>
    /// Linear (0..1) volumes read from the mixer's authored levels in Awake. The user's settings
    /// are multiplied by these, so the mixer's design stays the ceiling.
    /// </summary>
    [HideInInspector]
    public AudioSettings baseAudioSettings = new AudioSettings();
    
    /// <summary>
    /// The user's linear volume factors, loaded from PlayerPrefs in Start and written back by
    /// SaveAudioSettings.
    /// </summary>
    [HideInInspector]
    public AudioSettings audioSettings = new AudioSettings();

    /// <summary>
    /// Instances currently tracked, in the order they were started. The list stays null until Awake
    /// runs, so the Stop methods check for null before using it.
    /// </summary>
    [HideInInspector]
    public List<SoundInstance> soundInstances = null;
    
    /// <summary>
    /// Sources handed out by Create2DSource and not yet returned; together with sourcePool this
    /// covers every source the manager created.
    /// </summary>
    [HideInInspector]
    public List<AudioSource> sourceObjects = new List<AudioSource>();

    /// <summary>
    /// Idle sources. Create2DSource takes from the front and DisposeAudioSource appends to the
    /// back, so a returned source is reused only after all older idle ones.
    /// </summary>
    [HideInInspector]
    public List<AudioSource> sourcePool = new List<AudioSource>(32);

    [HideInInspector]
    public AudioMixer mainMixer = null;

    /// <summary>
    /// Filled by FetchMixerGroup in Awake; a group left null if the mixer lacks it, and sources
    /// sent to a null group play to the default output.
    /// </summary>
    [HideInInspector]
    public AudioMixerGroup groupBGM, groupSFX, groupUI, groupVOICE;

    /// <summary>
    /// When set, the ENV bus is held at -80 dB regardless of the SFX level.
    /// </summary>
    bool envMute = false;
    /// <summary>
    /// Bounds for the mixer's "Cutoff" parameter used by Lowpass and ResetLowpass.
    /// </summary>
    public static float LOWPASS_MIN = 400.0f;
    public static float LOWPASS_MAX = 22000.0f;

    /// <summary>
    /// The ENV bus level in dB. Awake reads it from the mixer, and ApplyAudioSettings then
    /// overwrites it with the SFX dB value.
    /// </summary>
    float baseEnvVolume;

    public void SetEnvMute(bool value) {
        envMute = value;
        UpdateEnvVolume();
    }

    void UpdateEnvVolume() {
        // Lin2dB(0) clamps log10(0) to the -80 dB floor, which acts as silence.
        mainMixer.SetFloat("ENV.volume", envMute ? Lin2dB(0) : baseEnvVolume);
    }

    #region LIBRARIES

    [HideInInspector]
    public List<AudioLibrary> libraries = new List<AudioLibrary>();
    public Dictionary<SoundName, Sound> soundLibrary = new Dictionary<SoundName, Sound>();

    /// <summary>
    /// Adding a library already in the list does nothing; otherwise the whole lookup is rebuilt so
    /// new names become playable at once.
    /// </summary>
    public void AddLibrary(AudioLibrary lib) {
        if(!this.libraries.Contains(lib)) {
            this.libraries.Add(lib);
            BuildSoundLibDic();
        }
    }

    /// <summary>
    /// Rebuilding after removal lets a same-named sound from another library, hidden until now,
    /// take over that name.
    /// </summary>
    public void RemoveLibrary(AudioLibrary lib) {
        if(this.libraries.Contains(lib)) {
            this.libraries.Remove(lib);
            BuildSoundLibDic();
        }
    }

    /// <summary>
    /// Libraries are walked in registration order and only the first sound seen for a name is kept,
    /// so an earlier library wins on duplicate names.
    /// </summary>
    private void BuildSoundLibDic() {
        this.soundLibrary.Clear();
        foreach(var lib in this.libraries) {
            foreach(var sound in lib.sounds) {
                if(!this.soundLibrary.ContainsKey(sound.name)) {
                    this.soundLibrary.Add(sound.name, sound);
                }
            }
        }
    }

    /// <summary>
    /// Returns the first registered library whose name matches exactly, or null when there is none.
    /// </summary>
    public AudioLibrary GetLibraryByName(string name) {
        foreach(AudioLibrary a in this.libraries) {
            if(a.name == name) {
                return a;
            }
        }
        return null;
    }

    #endregion

    /// <summary>
    /// t is clamped to 0..1 and inverted, so 0 opens the filter fully and 1 closes it most.
    /// Example: t = 0.5 gives Lerp(400, 22000, 0.5) = 11200.
    /// </summary>
    public void Lowpass(float t) {
        mainMixer.SetFloat("Cutoff", Mathf.Lerp(LOWPASS_MIN, LOWPASS_MAX, 1.0f-Mathf.Clamp01(t)));
    }

    public void ResetLowpass() {
        mainMixer.SetFloat("Cutoff", LOWPASS_MAX);
    }

    #region PUBLIC API

    /// <summary>
    /// Lets callers check for a manager without the Instance getter creating one.
    /// </summary>
    public static bool instanceExists {
        get {
            return _instance != null;
        }
    }

    #endregion

    #region MONO_BEHAVIOUR

    protected void Awake() {
        if(_instance != null) {
            // A second manager removes its whole GameObject at once, so it never loads the mixer
            // or touches the shared state.
            DestroyImmediate(gameObject);
            return;
        }

        _instance = this;
        // Detaching to the root is needed because DontDestroyOnLoad only keeps root objects across
        // scene loads.
        gameObject.transform.SetParent(null);
        gameObject.name = "AudioManager";
        DontDestroyOnLoad(gameObject);
    
        // The mixer must be named "MainMixer" and sit in a Resources folder.
        mainMixer = Resources.Load("MainMixer") as AudioMixer;

        if(mainMixer == null) {
            Debug.LogError("[AudioManager] missing MainMixer from a resources folder.");
        }

        // Reading the exposed "ENV.volume" gives the starting ENV level before any user settings
        // exist.
        mainMixer.GetFloat("ENV.volume", out baseEnvVolume);

        FetchMixerGroup("BGM", out groupBGM);
        FetchMixerGroup("SFX", out groupSFX);
        FetchMixerGroup("UI", out groupUI);
        FetchMixerGroup("VOICE", out groupVOICE);
        
        // Base levels are read here, before Start applies user settings, so they hold the mixer's
        // authored values; read after ApplyAudioSettings they would already be scaled.
        LoadBaseAudioSettings();

        // Created last; PlaySound, Update and PauseSounds all iterate this list.
        this.soundInstances = new List<SoundInstance>();
    }

    bool started = false;
    private void Start() {
        // Guards against running twice and against a duplicate component whose GameObject has not
        // yet gone.
        if(started) return;
        if(_instance != this) return;

        // User settings are applied only once base levels exist, since ApplyAudioSettings
        // multiplies by them.
        LoadAudioSettings();

        // starter pool
        InitPool();
        started = true;
    }

    private void InitPool() {
        int count = 16;
        IncreasePoolSize(count);
    }

    /// <summary>
    /// Each new source lives on a child of the manager, so it survives scene loads with it.
    /// </summary>
    private void IncreasePoolSize(int c) {
        for(int i = 0; i < c; i++) {
            var child = new GameObject("audioSource" + i);
            var a = child.AddComponent<AudioSource>();

            child.transform.SetParent(gameObject.transform);

            this.InitializeAudioSource(a);

            this.sourcePool.Add(a);
        }
    }

    /// <summary>
    /// Resets a source to a plain 2D one-shot: stopped, not looping, no auto-play, spatialBlend 0
    /// and no mixer group. It is used both when a source is created and when one is taken or
    /// returned.
    /// </summary>
    private void InitializeAudioSource(AudioSource s) {
        s.Stop();
        s.loop = false;
        s.playOnAwake = false;
        s.spatialBlend = 0;
        s.outputAudioMixerGroup = null;
    }

    /// <summary>
    /// Converts each exposed mixer level from dB to a linear 0..1 value, e.g. -6 dB gives about 0.5
    /// and 0 dB gives 1. Positive dB clamps to 1.
    /// </summary>
    private void LoadBaseAudioSettings() {
        float val;

        mainMixer.GetFloat("BGM.volume", out val);
            baseAudioSettings.bgmVolume = dB2Lin(val);
        
        mainMixer.GetFloat("MASTER.volume", out val);
            baseAudioSettings.masterVolume = dB2Lin(val);
        
        mainMixer.GetFloat("SFX.volume", out val);
            baseAudioSettings.sfxVolume = dB2Lin(val);

        mainMixer.GetFloat("VOICE.volume", out val);
            baseAudioSettings.voiceVolume = dB2Lin(val);

        mainMixer.GetFloat("UI.volume", out val);
            baseAudioSettings.uiVolume = dB2Lin(val);
    }

    private void LoadAudioSettings() {
        // With no saved value, a JSON string of a fresh AudioSettings is the default, so first
        // launch uses AudioSettings' own default values.
        var jsonPrefs = PlayerPrefs.GetString(AUDIO_SETTINGS_SAVEKEY, JsonConvert.SerializeObject(new AudioSettings()));
        audioSettings = JsonConvert.DeserializeObject<AudioSettings>(jsonPrefs);

        ApplyAudioSettings();
    }

    /// <summary>
    /// Writes the JSON first, then applies it to the mixer, then flushes PlayerPrefs to disk.
    /// </summary>
    public void SaveAudioSettings() {
        PlayerPrefs.SetString(AUDIO_SETTINGS_SAVEKEY, JsonConvert.SerializeObject(audioSettings));

        ApplyAudioSettings();

        PlayerPrefs.Save();
    }

    /// <summary>
    /// Each bus gets user factor times base factor, converted to dB. Example: user 0.5 and base 0.8
    /// give 0.4, and 20*log10(0.4) is about -7.96 dB. A product of 0 reaches the -80 dB floor.
    /// </summary>
    public void ApplyAudioSettings() {
        float dB = 0;

        // MASTER
        dB = Lin2dB(audioSettings.masterVolume * baseAudioSettings.masterVolume);
        mainMixer.SetFloat("MASTER.volume", dB);

        // BGM
        dB = Lin2dB(audioSettings.bgmVolume * baseAudioSettings.bgmVolume);
        mainMixer.SetFloat("BGM.volume", dB);
       
        // SFX
        dB = Lin2dB(audioSettings.sfxVolume * baseAudioSettings.sfxVolume);
        mainMixer.SetFloat("SFX.volume", dB);

        // The ENV bus follows the SFX level.
        baseEnvVolume = dB;
        // Re-applies ENV here so an envMute set earlier still holds after any settings change.
        UpdateEnvVolume();

        // UI
        dB = Lin2dB(audioSettings.uiVolume * baseAudioSettings.uiVolume);
        mainMixer.SetFloat("UI.volume", dB);

        // VOICE
        dB = Lin2dB(audioSettings.voiceVolume * baseAudioSettings.voiceVolume);
        mainMixer.SetFloat("VOICE.volume", dB);
    }

    /// <summary>
    /// Inverse of Lin2dB: 10^(dB/20), clamped to 0..1.
    /// </summary>
    private float dB2Lin(float dB) {
        return Mathf.Clamp01(Mathf.Pow(10, dB/20));
    }

    /// <summary>
    /// The input is clamped to 0..1 and the result to -80..0 dB. Example: 1 gives 0 dB, 0.5 about
    /// -6.02 dB, and 0 gives -infinity from Log10, clamped to -80.
    /// </summary>
    private float Lin2dB(float norm) {
        float v = Mathf.Clamp01(norm);
        float dB = Mathf.Clamp(20 * Mathf.Log10(v), -80.0f, 0.0f);
        return dB;
    }

    /// <summary>
    /// Sets the user factor to exactly 0 or 1 and applies it without saving, so a prior custom BGM
    /// level is lost; call SaveAudioSettings to persist.
    /// </summary>
    public void MuteBGM(bool value) {
        audioSettings.bgmVolume = value ? 0 : 1;
        ApplyAudioSettings();
    }

    public void MuteSFX(bool value) {
        // Muting SFX also mutes UI and voice, but isSFXmuted below reads only sfxVolume.
        audioSettings.uiVolume = audioSettings.voiceVolume = audioSettings.sfxVolume = value ? 0 : 1;
        ApplyAudioSettings();
    }

    public bool isBGMmuted() {
        Debug.Log("BGM vol "+audioSettings.bgmVolume);
        return audioSettings.bgmVolume == 0;
    }

    public bool isSFXmuted() {
        Debug.Log("SFX vol "+audioSettings.sfxVolume);
        return audioSettings.sfxVolume == 0;
    }

    /// <summary>
    /// Sets paused on every tracked instance; SoundWait reads that flag to freeze its end-of-clip
    /// timer.
    /// </summary>
    public void PauseSounds(bool value) {
        foreach(var si in this.soundInstances) {
            if(value) {
                si.source.Pause();
            } else {
                si.source.UnPause();
            }

            si.paused = value;
        }
    }

    /// <summary>
    /// Reused each frame to hold done instances before they are cleared.
    /// </summary>
    private List<SoundInstance> gc = new List<SoundInstance>(); // ready for garbage collection

    /// <summary>
    /// Two passes are needed because ClearSoundInstance removes from soundInstances, which cannot
    /// change while the first foreach is walking it.
    /// </summary>
    private void Update() {
        // iterate sound instances and remove
        foreach(var i in this.soundInstances) {
            if(i.done) {
                gc.Add(i);
            }
        }

        // clear GC
        foreach(var i in gc) {
            this.ClearSoundInstance(i);
        }

        this.gc.Clear();
    }

    #endregion

    #region METHODS

    /// <summary>
    /// FindMatchingGroups matches the mixer's group paths with the given name, and the first match
    /// is taken when several match.
    /// </summary>
    private void FetchMixerGroup(string name, out AudioMixerGroup group) {
        var grps = this.mainMixer.FindMatchingGroups(name);

        if(grps.Length < 1) {
            Debug.LogError("[AudioManager] couldn't find " + name + " group on MainMixer.");
            group = null;
            return;
        }

        if(grps.Length > 1) {
            Debug.LogWarning("[AudioManager] there seems to be more than one " + name + " audio group available. we'll pick the first one.");
        }

        group = grps[0];
    }

    /// <summary>
    /// A name absent from the library leaves s null, and PlaySound(Sound) then returns null without
    /// playing.
    /// </summary>
    public SoundInstance PlaySound(SoundName soundName, SoundPlayType playType = SoundPlayType.UNDEFINED) {
        
        Sound s = null;
        if(this.soundLibrary.ContainsKey(soundName)) {
            s = this.soundLibrary[soundName];
        }
        
        return PlaySound(s, playType);
    }

    public SoundInstance PlaySound(SFXSoundName sfxName, SoundPlayType playType = SoundPlayType.UNDEFINED) {
        // Relies on SFXSoundName values sharing the numeric values of SoundName.
        return PlaySound((SoundName)sfxName, playType);
    }

    /// <summary>
    /// Counts any tracked instance with that name, including one already marked done but not yet
    /// removed by Update.
    /// </summary>
    public bool isPlaying(SoundName soundName) { 
        foreach(var ss in soundInstances) {
            if(ss.sound.name == soundName) return true;
        }

        return false;
    }

    /// <summary>
    /// Rejects a missing sound or one without clips before a pooled source is taken, so nothing
    /// leaks from the pool.
    /// </summary>
    public SoundInstance PlaySound(Sound s, SoundPlayType playType = SoundPlayType.UNDEFINED) {
        if(s == null || s.clips == null || s.clips.Count == 0) {
            return null;
        }

        AudioSource src = null;
        switch(s.type) {
            // Unknown types fall through to SFX handling. SFX and UI default to PARALLEL; BGM and
            // VOICE default to replacing any instance of the same type.
            default:
            case SoundType.SFX:
                src = this.Create2DSource(this.groupSFX);
                if(playType == SoundPlayType.UNDEFINED) playType = SoundPlayType.PARALLEL;
                break;
            case SoundType.UI:
                src = this.Create2DSource(this.groupUI);
                if(playType == SoundPlayType.UNDEFINED) playType = SoundPlayType.PARALLEL;
                break;
            case SoundType.BGM:
                src = this.Create2DSource(this.groupBGM);
                // Set before the first frame so SoundWait takes its endless loop branch and music
                // only ends when stopped.
                src.loop = true;
                if(playType == SoundPlayType.UNDEFINED) playType = SoundPlayType.STOP_ALL_PREVIOUS_IN_GROUP;
                break;
            case SoundType.VOICE:
                src = this.Create2DSource(this.groupVOICE);
                if(playType == SoundPlayType.UNDEFINED) playType = SoundPlayType.STOP_ALL_PREVIOUS_IN_GROUP;
                break;
        }

        if(src == null) {
            return null;
        }

        var si = new SoundInstance();
        si.sound = s;
        si.source = src;
        si.playType = playType;
       
        // PARALLEL, NO_JITTER and other play types leave existing instances alone. The new
        // instance is added only after this switch, so the rules here never touch it.
        switch(playType) {
            case SoundPlayType.STOP_ALL_PREVIOUS_SAME_NAME:
                // A copy is walked because ClearSoundInstance removes entries from soundInstances.
                var li = this.soundInstances.ToList<SoundInstance>();
                foreach(var i in li) {
                    if(i.sound.name == s.name) {
                        this.ClearSoundInstance(i);
                    }
                }
                break;
            case SoundPlayType.STOP_ALL_PREVIOUS_IN_GROUP:
                var li2 = this.soundInstances.ToList<SoundInstance>();
                foreach(var i in li2) {
                    if(i.sound.type == s.type) {
                        this.ClearSoundInstance(i);
                    }
                }
                break;
            case SoundPlayType.OVERRIDE_ALL_PREVIOUS_UNTIL_STOPPED:
                var li3 = this.soundInstances.ToList<SoundInstance>();
                foreach(var i in li3) {
                    if(i.sound.type == s.type) {
                        // Keeps the current volume in the instance so OnSoundInstanceDone can
                        // restore it, then silences the source while the overriding sound plays.
                        i.volume = i.source.volume;
                        i.source.volume = 0;
                    }
                }
                break;
        }

        this.soundInstances.Add(si);
        // The coroutine handle is stored so ClearSoundInstance can halt it when the instance is
        // stopped early.
        this.StartCoroutine(si.waitCoroutine = this.SoundWait(si));

        return si;
    }

    /// <summary>
    /// Only an OVERRIDE_ALL_PREVIOUS_UNTIL_STOPPED instance restores volumes, and it does so for
    /// every still-tracked instance of the same type, using the volume each one saved.
    /// </summary>
    private void OnSoundInstanceDone(SoundInstance si) {
        var pt = si.playType;
        switch(pt) {
            case SoundPlayType.OVERRIDE_ALL_PREVIOUS_UNTIL_STOPPED:
                foreach(var i in this.soundInstances) {
                    if(si.sound.type == i.sound.type) {
                        i.source.volume = i.volume;
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Wraps a single clip in a new Sound that is not in soundLibrary. StopSound(SoundName)
    /// compares against the library's Sound object, so it does not reach these; stop them through
    /// the returned instance or by group.
    /// </summary>
    public SoundInstance PlaySound(AudioClip clip, SoundName sn, SoundType type, SoundPlayType playType) {
        var s = new Sound() {
            name = sn,
            clips = new List<AudioClip>() { clip },
            type = type
        };

        return this.PlaySound(s, playType);
    }

    public SoundInstance PlaySound(AudioClip clip, SoundType type, SoundPlayType playType) {
        var s = new Sound() {
            clips = new List<AudioClip>() { clip },
            type = type
        };

        return this.PlaySound(s, playType);
    }

    /// <summary>
    /// Names absent from the library are ignored.
    /// </summary>
    public void StopSound(SoundName name) {
        if (this.soundLibrary.ContainsKey(name)) {
            var s = this.soundLibrary[name];
            this.StopSound(s);
        }
    }

    public void StopSound(Sound s) {
        if (this.soundInstances != null) {
            var li = this.soundInstances.ToList<SoundInstance>();
            foreach (var si in li) {
                // Matches by reference, so only instances started from this same Sound object are
                // cleared.
                if (si.sound == s) {
                    this.ClearSoundInstance(si);
                }
            }
        }
    }

    public void StopSound(SoundInstance si) {
        this.ClearSoundInstance(si);
    }

    /// <summary>
    /// Returns the oldest tracked instance with that name, since instances are appended when
    /// started, or null.
    /// </summary>
    public SoundInstance GetSoundInstance(SoundName soundName) {
        var li = this.soundInstances.ToList<SoundInstance>();
        foreach (var si in li) {
            if (si.sound.name == soundName) {
                return si;
            }
        }
        return null;
    }

    /// <summary>
    /// Clears every tracked instance whose sound has this type, e.g. all BGM before a scene change.
    /// </summary>
    public void StopSoundGroup(SoundType soundType) {
        if (this.soundInstances != null) {
            var li = this.soundInstances.ToList<SoundInstance>();
            foreach (var si in li) {
                if (si.sound.type == soundType) {
                    this.ClearSoundInstance(si);
                }
            }
        }
    }

    public void StopAllSounds() 
    {
        if(this.soundInstances != null)
        {
            var li = this.soundInstances.ToList<SoundInstance>();
            foreach(var si in li)
            {
                Debug.Log("STOP ALL SOUNDS "+si.sound.name);
                this.ClearSoundInstance(si);
            }
        }
    }

    /// <summary>
    /// The order matters: done is set first, the source stopped, OnDone called, the wait coroutine
    /// halted, the instance removed, its source returned to the pool, and then overridden volumes
    /// of the same type are restored. An instance already cleared is left alone, since its source
    /// is back in the pool and may play another sound.
    /// </summary>
    private void ClearSoundInstance(SoundInstance si) {
        // Without the Contains check a second call would return a source to the pool twice and
        // fire OnDone again.
        if (si == null || !this.soundInstances.Contains(si)) return;

        si.done = true;
        
        if (si.source != null) {
            si.source.Stop();
        }

        if (si.OnDone != null) {
            si.OnDone();
        }

        if (si.waitCoroutine != null) {
            this.StopCoroutine(si.waitCoroutine);
        }

        this.soundInstances.Remove(si);
        // The source is reset and put back in the pool here, so it must not be used through si
        // after this call.
        this.DisposeAudioSource(si.source);
        this.OnSoundInstanceDone(si);
    }

    IEnumerator SoundWait(SoundInstance soundInstance) {
        // The clip is chosen before the frame wait, so a later change to the Sound's clips does
        // not affect this instance.
        var clip = soundInstance.sound.GetClip();

        // Playback starts one frame after PlaySound returns, so the caller can still adjust the
        // returned instance or its source in that frame. NO_JITTER starts it within PlaySound.
        if(soundInstance.playType != SoundPlayType.NO_JITTER)
            yield return null; // wait a frame

        // A null clip marks the instance done without playing; Update clears it and returns its
        // source next frame.
        if(clip == null) {
            soundInstance.done = true;
            Debug.Log("[AudioManager] got a null AudioClip for sound " + soundInstance.sound.name);
            yield break;
        }

        soundInstance.source.clip = clip;
        soundInstance.source.Play();
        Debug.Log("[AudioManager] play " + soundInstance.sound.type + " " + soundInstance.sound.name);

        // loop is read after the frame wait, so a caller setting source.loop on the returned
        // instance in that frame decides which branch runs.
        if(soundInstance.source.loop == false) {
            // wait until source is done playing
            
            var waitTime = clip.length;
            var startTime = Time.time;

            // The wait counts scaled game time from Play, less the time spent paused. While paused
            // is set, the instance is never marked done.
            while(soundInstance.paused || ((Time.time - startTime) <= waitTime)) {
                yield return null;
                // Example: for a 3 s clip paused for 1 s after 1 s of play, startTime moves 1 s
                // later, so the instance is marked done about 4 s after Play, once more than 3 s
                // of unpaused time has passed.
                if(soundInstance.paused) startTime += Time.deltaTime;
            }

            // Only marks the instance; Update clears it, which stops the source and returns it to
            // the pool.
            soundInstance.done = true;

        } else {
            // wait until instance gets stopped
            while(true) {
                // Ends only through StopCoroutine in ClearSoundInstance.
                yield return null;
            }
        
        }
    }

    #endregion

    #region INTERN API

    /// <summary>
    /// Moves a source from the in-use list to the back of the idle pool after resetting it.
    /// </summary>
    private void DisposeAudioSource(AudioSource s) {
        this.InitializeAudioSource(s);
        this.sourceObjects.Remove(s);
        this.sourcePool.Add(s);
    }

    private AudioSource Create2DSource(AudioMixerGroup group) {
        // make sure there's enough source object in pool
        if(this.sourcePool.Count <= 1) {
            this.IncreasePoolSize(1);
        }

        // fetch a source object from pool
        var sourceObj = this.sourcePool[0];
        this.sourcePool.RemoveAt(0);
        this.sourceObjects.Add(sourceObj);

        // init
        this.InitializeAudioSource(sourceObj);
        // The group is set after the reset, since InitializeAudioSource clears it.
        sourceObj.outputAudioMixerGroup = group;

        return sourceObj;
    }

    #endregion
}
