using UnityEngine;

public class MsgPopup : MonoBehaviour
{
    [SerializeField] private UILabel m_label;

    /// <summary>
    /// Shows the text MSG_n: 2 bought, 3 purchase failed, 4 restore done, 101 no ad.
    /// </summary>
    public void SetMsg(int n)
    {
        m_label.text = LocalTable.text("MSG_" + n);
    }
}
