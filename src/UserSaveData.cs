/*
 * Holds the player's persisted progress: level, keys, shield tier, total spend and play time,
 * saved locally through IORoot.saveComponent. It can also export these fields as encrypted,
 * base64-encoded JSON and import such a string. On import the shield flag, shield level and spend
 * only ever rise, while the other fields are overwritten. Start performs a one-time first save and
 * then sets bLoad.
 */
using simple;
using UnityEngine;

public class UserSaveData : SerializedMonoBehaviour 
{
    /// <summary>
    /// FirstStart clears this and saves it, so the first-run path happens once per saved state.
    /// </summary>
    [LocalSerialized] private bool _firstTime = true;
    [LocalSerialized] private bool _reviewOk = false;
    [LocalSerialized] private int _gameLevel = 1;
    [LocalSerialized] private int _keyCount = 5;
    [LocalSerialized] private bool _shield = false;
    [LocalSerialized] private int _shieldLevel = 0;
    [LocalSerialized] private int _purchasedMoney = 0;
    [LocalSerialized] private long _userPlayTime = 0;

    /// <summary>
    /// Set at the end of Start, so other code can tell that this component has started.
    /// </summary>
    public bool bLoad = false;

    /// <summary>
    /// The same key is passed to both encrypt and decrypt, so an export can only be imported with
    /// it.
    /// </summary>
    private string _encryptKey = "ENCRYPTION_KEY_PLACEHOLDER_32CHR";

    public bool reviewOk
    {
        get { return _reviewOk; }
        set { _reviewOk = value; }
    }

    public int gameLevel
    {
        get { return _gameLevel; }
        set { _gameLevel = value; }
    }

    public int keyCount
    {
        get { return _keyCount; }
        set { _keyCount = value; }
    }

    public bool shield
    {
        get { return _shield; }
        set { _shield = value; }
    }

    public int shieldLevel
    {
        get { return _shieldLevel; }
        set { _shieldLevel = value; }
    }

    public int purchasedMoney
    {
        get { return _purchasedMoney; }
        set { _purchasedMoney = value; }
    }

    public long userPlayTime
    {
        get { return _userPlayTime; }
        set { _userPlayTime = value; }
    }

    void Start()
    {
        Debug.Log("UserSaveData::Start()");
        if (_firstTime == true)
        {
            FirstStart();
        }

        bLoad = true;
    }

    void FirstStart()
    {
        Debug.Log("FirstStart()");

        _firstTime = false;

        SaveData();
    }

    public void SaveData()
    {
        Debug.Log("Save Data()");
        IORoot.saveComponent(this);
    }

    public string GetDataJson()
    {
        // Builds an object shaped as {"user_data": {...}}. Play time is written in its string form
        // and read back by SetDataJson with Convert.ToInt64. The JSON text is then encrypted and
        // base64-encoded.
        SimpleJSON.JSONClass jsonClass = new SimpleJSON.JSONClass();
        SimpleJSON.JSONClass jsonUser = new SimpleJSON.JSONClass();

        jsonClass.Add("user_data", jsonUser);

        jsonUser.Add("_firstTime", new SimpleJSON.JSONData(_firstTime));
        jsonUser.Add("_reviewOk", new SimpleJSON.JSONData(_reviewOk));
        jsonUser.Add("_gameLevel", new SimpleJSON.JSONData(_gameLevel));
        jsonUser.Add("_keyCount", new SimpleJSON.JSONData(_keyCount));
        jsonUser.Add("_shield", new SimpleJSON.JSONData(_shield));
        jsonUser.Add("_shieldLevel", new SimpleJSON.JSONData(_shieldLevel));
        jsonUser.Add("_purchasedMoney", new SimpleJSON.JSONData(_purchasedMoney));
        jsonUser.Add("_userPlayTime", new SimpleJSON.JSONData(_userPlayTime.ToString()));

        Debug.Log("json = " + jsonClass.ToString());
        return System.Convert.ToBase64String(easy.Crypto.encrypt(jsonClass.ToString(), _encryptKey));
    }

    public bool SetDataJson(string jsonstr)
    {
        // An empty string returns false and changes nothing. FromBase64String throws a
        // FormatException on text that is not valid base64.
        if (jsonstr.CompareTo(string.Empty) != 0)
        {
            SimpleJSON.JSONNode json = SimpleJSON.JSON.Parse(easy.Crypto.decrypt(System.Convert.FromBase64String(jsonstr), _encryptKey));
            Debug.Log("json = " + json.ToString());
            SimpleJSON.JSONNode user_data = json["user_data"];

            _firstTime = user_data["_firstTime"].AsBool;
            _reviewOk = user_data["_reviewOk"].AsBool;
            _gameLevel = user_data["_gameLevel"].AsInt;
            _keyCount = user_data["_keyCount"].AsInt;

            // Merge rule: a local shield is kept, and a higher imported level also turns the
            // shield on. For example, local level 1 with imported 3 gives shield true at level 3,
            // while imported 0 leaves level 1.
            if (_shield == false)
            {
                _shield = user_data["_shield"].AsBool;
            }

            if (_shieldLevel < user_data["_shieldLevel"].AsInt)
            {
                _shield = true;
                _shieldLevel = user_data["_shieldLevel"].AsInt;
            }

            if (_purchasedMoney < user_data["_purchasedMoney"].AsInt)
            {
                _purchasedMoney = user_data["_purchasedMoney"].AsInt;
            }

            _userPlayTime = System.Convert.ToInt64((string)user_data["_userPlayTime"]);
            // The merged state is saved locally at once, before true is returned.
            SaveData();

            return true;
        }

        return false;
    }
}
