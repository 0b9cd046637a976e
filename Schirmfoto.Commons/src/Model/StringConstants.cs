/*
 * Shared strings: the scheduler task name, the folder name appended to the Pictures path, a log
 * file name, per-language manual file names and an upload endpoint.
 */
namespace Schirmfoto.Commons.Model
{
    public class StringConstants
    {
        public const string AutostartTaskName = "Schirmfoto";
        public const string CaptureAndTrayLogFileName = "cat.log";
        public const string ManualFileNameDe = "Manual_de.pdf";
        public const string ManualFileNameEn = "Manual_en.pdf";
        public const string ManualFileNamePt = "Manual_pt.pdf";
        public const string DefaultProgramFolderName = "Schirmfoto";
        public const string UploadUri = "https://upload.example/api/upload.php";
    }
}
