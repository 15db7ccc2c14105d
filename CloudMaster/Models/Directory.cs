/*
 * One entry of a folder listing for display; every entry starts with dots.png as its MenuIcon.
 */
namespace CloudMaster.Models
{
    public class Directory
    {
        public string Name { get; set; }
        public bool IsFile { get; set; }
        public string path { get; set; }
        public string id { get; set; }
        public string Icon { get; set; }
        public long size { get; set; }
        public string MenuIcon { get; set; } = "dots.png";
    }
}
