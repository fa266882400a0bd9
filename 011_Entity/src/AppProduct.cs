namespace Entity
{
    /// <summary>
    /// Adds nothing to AppBase; it only gives products their own type.
    /// </summary>
    public class AppProduct : AppBase
    {
    }
}
