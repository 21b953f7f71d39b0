/// <summary>
/// Passes the end of the title effect on to gameManager.TitleStart.
/// </summary>
public class TitleEffect : MonoBehaviourHelper 
{ 
	public void EndEffect() { 
		gameManager.TitleStart(); 
	} 
} 
