/*
 * A sample component. Start logs the three LocalSerialized fields, overwrites them with new values
 * and saves the component through IORoot.saveComponent.
 */
using simple;

public class UserInfo : SerializedMonoBehaviour 
{
    [LocalSerialized]
    private string _userName = "John";

    [LocalSerialized]
    private int _age = 18;

    [LocalSerialized]
    private int _gender = 1;

    private void Start()
    {
        UnityEngine.Debug.Log("UserInfo UserName : " + _userName);
        UnityEngine.Debug.Log("UserInfo Age : " + _age);
        UnityEngine.Debug.Log("UserInfo Gender : " + _gender);

        _userName = "Steive";
        _age = 30;
        _gender = 0;

        IORoot.saveComponent(this);
    }

    private void Update()
    {
    }
}
