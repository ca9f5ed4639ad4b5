namespace Core.Model
{
    /// <summary>
    /// The signed-in user of this app on the backend; appuid is "&lt;user&gt;.&lt;app&gt;".
    /// </summary>
    public class UserApp
    {
        public string appuid;
    }
}
