namespace MDTWeb.Models
{
    /// <summary>
    /// What an account may do. DispatchID 2 is the dispatch right, under which the trip detail
    /// page shows a back button, and no trip data when it takes no input.
    /// </summary>
    public class AccessRight
    {
        public int DispatchID { get; set; }
    }
}
