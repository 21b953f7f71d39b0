/*
 * Fills the host's table of scene builders. Register only stores the builders under the names
 * Loading and Game, and each builder runs when it is called. Game's builder creates the objects of
 * the play screen in an order where every object is built before the one it is wired into. It sets
 * their private serialized fields through reflection. Objects created with active false, such as
 * the store, the popups and the effect prefab, stay hidden until something activates them.
 */
using System.Reflection;
using simple;
using UnityEngine;

/// <summary>
/// Builds what the Loading and Game scenes hold and wires their serialized fields, as the
/// scene files would.
/// </summary>
public static class Scenes
{
    public static void Register()
    {
        Host.scenes["Loading"] = () =>
        {
            Add<Loading>("Loading");
            Add<LocalTable>("LocalTable");
        };
        Host.scenes["Game"] = BuildGame;
    }

    /// <summary>
    /// Sets the active flag before adding T, so a component built with active false is added to an
    /// already hidden object. Returns the component, not the GameObject.
    /// </summary>
    static T Add<T>(string name, bool active = true) where T : Component, new()
    {
        var go = new GameObject(name);
        go.SetActive(active);
        return go.AddComponent<T>();
    }

    /// <summary>
    /// Looks the field up by exact name, public or private, on the target's runtime type. A
    /// misspelt name makes GetField return null, so the SetValue call throws
    /// NullReferenceException. A value of the wrong type makes SetValue throw ArgumentException.
    /// </summary>
    static void Wire(object target, string field, object value) =>
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);

    static void BuildGame()
    {
        // UserSaveData goes on the GameManager's own object because GameManager.userSaveData finds
        // it with GetComponent on that object.
        GameManager game = Add<GameManager>("GameManager");
        game.gameObject.AddComponent<UserSaveData>();
        game.m_levelLabel = Add<UILabel>("LevelLabel");

        SoundManager sound = Add<SoundManager>("SoundManager");
        Wire(sound, "m_audioSource", sound.gameObject.AddComponent<AudioSource>());
        Wire(sound, "m_btnClip", new AudioClip { name = "button" });

        StoreRoot store = Add<StoreRoot>("StoreRoot", false);
        // The arrays hold five text labels (shield, three key packs, ads key), four price labels
        // and a single button, and keep the order given here.
        Wire(store, "m_listTextLabel", new[] { Add<UILabel>("ShieldText"), Add<UILabel>("Key10Text"), Add<UILabel>("Key40Text"), Add<UILabel>("Key150Text"), Add<UILabel>("AdsKeyText") });
        Wire(store, "m_listPriceLabel", new[] { Add<UILabel>("ShieldPrice"), Add<UILabel>("Key10Price"), Add<UILabel>("Key40Price"), Add<UILabel>("Key150Price") });
        Wire(store, "m_listBtn", new[] { Add<UIButton>("ShieldButton") });
        Wire(store, "m_KeyLabel", Add<UILabel>("KeyLabel"));
        MsgPopup msg = Add<MsgPopup>("MsgPopup", false);
        Wire(msg, "m_label", msg.gameObject.AddComponent<UILabel>());
        Wire(store, "m_msgPopup", msg);
        // A bare inactive object is handed to the store as is, with no component.
        GameObject gameLoading = new GameObject("GameLoading");
        gameLoading.SetActive(false);
        Wire(store, "m_gameLoading", gameLoading);
        Wire(store, "m_effectPos", new GameObject("EffectPos"));
        // The inactive prefab carries its own label, and the store receives its GameObject rather
        // than the KeyEffect2 component.
        KeyEffect2 prefab = Add<KeyEffect2>("KeyEffect2Prefab", false);
        Wire(prefab, "m_label", prefab.gameObject.AddComponent<UILabel>());
        Wire(store, "m_effectPrefabs", prefab.gameObject);

        ContinuePopup continuePopup = Add<ContinuePopup>("ContinuePopup", false);
        Wire(continuePopup, "m_storeRoot", store);
        Wire(continuePopup, "m_textLabel", continuePopup.gameObject.AddComponent<UILabel>());

        MenuRoot menu = Add<MenuRoot>("MenuRoot");
        // ExitPopup is wired to the MenuRoot created on the line above, so that line must come
        // first.
        ExitPopup exitPopup = Add<ExitPopup>("ExitPopup", false);
        Wire(exitPopup, "m_textLabel", exitPopup.gameObject.AddComponent<UILabel>());
        Wire(exitPopup, "m_menuRoot", menu);

        BottonMenu bottom = Add<BottonMenu>("BottonMenu");
        // Each bottom-menu field gets a UIButton object named after the field itself, for example
        // m_save.
        foreach (string button in new[] { "m_invite", "m_achieve", "m_rank", "m_save", "m_load" })
        {
            Wire(bottom, button, Add<UIButton>(button));
        }

        KeyEffect keyEffect = Add<KeyEffect>("KeyEffect");
        // KeyEffect and BoomEffect below use their own object as root.
        keyEffect.m_rootObj = keyEffect.gameObject;
        KeyEffect2 keyEffect2 = Add<KeyEffect2>("KeyEffect2");
        Wire(keyEffect2, "m_label", keyEffect2.gameObject.AddComponent<UILabel>());
        BoomEffect boom = Add<BoomEffect>("BoomEffect");
        boom.m_rootObj = boom.gameObject;
        Add<LupinShield>("LupinShield");
        Add<TitleEffect>("TitleEffect");
        Add<Rotate>("Rotate");
        Add<Reporter>("Reporter").gameObject.AddComponent<ReporterGUI>();

        // The IO object also carries the AutoSaveComponent with _autoSaveTime 5 and an IOSample,
        // all sharing the file name file_01.
        IOComponent io = Add<IOComponent>("IO");
        io.fileName = "file_01";
        io.gameObject.AddComponent<AutoSaveComponent>()._autoSaveTime = 5;
        io.gameObject.AddComponent<IOSample>();
        Add<GameData>("GameData");
        Add<UserInfo>("UserInfo");
    }
}
