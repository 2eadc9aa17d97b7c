/*
 * A device entity holding an Id and its device name.
 */
namespace MDTWeb.Models
{
    public class Unit : EntityBaseModel
    {
        public int Id { get; set; }
        public string DeviceName { get; set; }
    }
}
