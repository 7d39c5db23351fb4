/// <summary>
/// Holds a lazily created singleton that is not a MonoBehaviour, has an empty Init, and defines
/// four GoodsType values.
/// </summary>
public class UserInfoManager
{
    private static UserInfoManager _instance = null;

    public static UserInfoManager Instance()
    {
        if(_instance == null) _instance = new UserInfoManager();
        return _instance;
    }

    public void Init()
    {
    }
    
    public enum GoodsType
    {
        Special,
        Gold,
        BlackSoul,
        RedSoul,
    }
}
