/*
 * Plain record for one TOI file: its name, the tag count read from it, and an active flag.
 */
namespace BrasaZa.Location.Wpf
{
    public class TOIFileInfo
    {
        public string TOIFilename { get; set; }
        public int TotalNoOfTagsReadFromTOIFile { get; set; }
        public bool IsActive { get; set; }
    }

}
