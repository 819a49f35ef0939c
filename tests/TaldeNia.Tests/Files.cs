using System.IO.Compression;

namespace TaldeNia.Tests
{
    // Writes the tests' input files into a temporary folder.
    static class Files
    {
        /// <summary>
        /// Created once per run and shared by all tests; the Guid file names below keep tests from
        /// overwriting each other.
        /// </summary>
        static readonly string Folder = Directory.CreateTempSubdirectory("TaldeNia").FullName;

        public static string Write(string name, string text)
        {
            string path = Path.Combine(Folder, name);
            File.WriteAllText(path, text);
            return path;
        }

        /// <summary>
        /// Wraps the given measures in a one-part partwise document.
        /// </summary>
        public static string Score(string measures) =>
            Write(Guid.NewGuid() + ".musicxml", "<?xml version=\"1.0\"?>\n<!DOCTYPE score-partwise PUBLIC \"-//Recordare//DTD MusicXML 4.0 Partwise//EN\" " +
                "\"http://www.musicxml.org/dtds/partwise.dtd\">\n<score-partwise><part id=\"P1\">" + measures + "</part></score-partwise>");

        // A compressed score: META-INF/container.xml first, the score last.
        public static string Mxl(string scorePath)
        {
            string path = Path.ChangeExtension(scorePath, ".mxl");
            using (var archive = ZipFile.Open(path, ZipArchiveMode.Create))
            {
                using (var writer = new StreamWriter(archive.CreateEntry("META-INF/container.xml").Open()))
                    writer.Write("<container><rootfiles><rootfile full-path=\"score.musicxml\"/></rootfiles></container>");
                // The entry name must match the rootfile full-path written above.
                archive.CreateEntryFromFile(scorePath, "score.musicxml");
            }
            return path;
        }

        /// <summary>
        /// Staff 1 gets voice 1 and any other staff voice 5.
        /// </summary>
        public static string Note(string step, int octave, int duration, int staff, string more = "", int alter = 0) =>
            $"<note><pitch><step>{step}</step><alter>{alter}</alter><octave>{octave}</octave></pitch><duration>{duration}</duration>" +
            $"<voice>{(staff == 1 ? 1 : 5)}</voice><staff>{staff}</staff>{more}</note>";

        /// <summary>
        /// Format is note@start+duration/staff, space-separated, in list order.
        /// </summary>
        public static string Notes(IEnumerable<NoteObject> notes) =>
            string.Join(" ", notes.Select(n => $"{n.note}@{n.start}+{n.duration}/{n.staff}"));
    }
}
