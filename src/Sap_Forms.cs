namespace Sap_Forms
{
    /// <summary>
    /// Gives a component's id from its window on, as session.findById takes it.
    /// </summary>
    public static class FormId
    {
        public static string FromWindow(string id)
        {
            return id.Substring(id.IndexOf("wnd["));
        }
    }
}
