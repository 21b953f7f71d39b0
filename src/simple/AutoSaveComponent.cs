/*
 * Periodically saves the IOComponent on the same object. Start launches the loop only when
 * _autoSaveTime is positive. Each pass waits that long, then writes either the hashtable data or
 * the dataStr string, depending on _ioType, and raises eAutoSave. The event fires on every pass,
 * whether or not a write happened or succeeded.
 */
using System.Collections;

namespace simple
{
    [UnityEngine.RequireComponent(typeof(IOComponent))]
    public class AutoSaveComponent : UnityEngine.MonoBehaviour 
    {
        public enum eIOType
        {
            HashtableType,
            StringType,
        }

        public delegate void onAutoSave();
        public event onAutoSave eAutoSave;

        [UnityEngine.SerializeField] public eIOType _ioType = eIOType.HashtableType;
        /// <summary>
        /// Seconds between saves. A value of zero or less at Start disables the loop. Setting it to
        /// zero or less while the loop runs ends it after the current wait and save.
        /// </summary>
        [UnityEngine.SerializeField] public float _autoSaveTime = 30;

        private void Start()
        {
            if (_autoSaveTime > 0)
            {
                StartCoroutine("runAutoSave");
            }
        }

        private IEnumerator runAutoSave()
        {
            while (true)
            {
                yield return new UnityEngine.WaitForSeconds(_autoSaveTime);

                bool autoSaved = false;

                // The component is looked up on each pass. If it is absent, nothing is written,
                // autoSaved stays false and the event still fires.
                IOComponent io = gameObject.GetComponent<IOComponent>();
                if (io != null)
                {
                    switch (_ioType)
                    {
                        case eIOType.HashtableType:
                            autoSaved = io.write();
                            break;

                        case eIOType.StringType:
                            autoSaved = io.writeString(io.dataStr);
                            break;
                    }
                }

                if (eAutoSave != null)
                {
                    eAutoSave();
                }

                if (autoSaved == true)
                {
                    UnityEngine.Debug.Log("Auto saved : " + io.debugInfo());
                }

                if (_autoSaveTime <= 0)
                {
                    break;
                }
            }
        }
    }
}
