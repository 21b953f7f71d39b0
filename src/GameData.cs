/*
 * A sample component whose level, score, hashtable and list carry the LocalSerialized attribute
 * and are written through IORoot.saveComponent; _tempLevel has no such attribute. Start logs the
 * current values and starts a coroutine that, every five seconds, bumps the counters, adds a
 * one-time entry, appends to the list and saves.
 */
using System.Collections;
using simple;

public class GameData : SerializedMonoBehaviour 
{
    [LocalSerialized]private int _level = 1;
    [LocalSerialized]private int _score = 100;
    [LocalSerialized]private Hashtable _data = new Hashtable();
    [LocalSerialized]private ArrayList _list = new ArrayList();

    private int _tempLevel = 1;

    private void Start()
    {
        UnityEngine.Debug.Log("GameData Level : " + _level);
        UnityEngine.Debug.Log("GameData Temp Level : " + _tempLevel);
        UnityEngine.Debug.Log("GameData Score : " + _score);

        // The coroutine is started by its name, so it can be stopped the same way with
        // StopCoroutine.
        StartCoroutine("runTestData");
    }

    private void Update()
    {
    }

    private IEnumerator runTestData()
    {
        int count = 0;

        while (true)
        {
            yield return new UnityEngine.WaitForSeconds(5);

            _tempLevel++;
            _level++;
            _score += 10;

            // The key check keeps Hashtable.Add from throwing on later passes, since Add rejects a
            // duplicate key.
            if (_data.ContainsKey("desc") == false)
            {
                _data.Add("desc", "oh my god!");
            }

            // count is local to this coroutine, so it appends 1, 2, 3 and so on after whatever
            // _list already held.
            _list.Add(++count);

            IORoot.saveComponent(this);
        }
    }
}
