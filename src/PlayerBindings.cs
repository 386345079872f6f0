using UnityEngine;

//for use with controllers.
[CreateAssetMenu(fileName = "Player Bindings", menuName = "Player Bindings")]
public class PlayerBindings : ScriptableObject
{
    //these are the default values
    public string MoveX = "Horizontal";
    public string MoveY = "Vertical";
    public string Action = "A Button";
    public string Cancel = "B Button";
}
