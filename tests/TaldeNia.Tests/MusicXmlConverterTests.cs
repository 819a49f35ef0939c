using Xunit;
using static TaldeNia.Tests.Files;

namespace TaldeNia.Tests
{
    public class MusicXmlConverterTests
    {
        // Divisions 2 in 3/4: a chord, a rest, a grace note, a tie across the barline, a flat, and a
        // sharp on the bottom staff; a boxed section title and tempo and dynamics from <sound>.
        static readonly string TwoStaffScore =
            "<measure number=\"1\"><attributes><divisions>2</divisions><time><beats>3</beats><beat-type>4</beat-type></time><staves>2</staves></attributes>" +
            "<direction><direction-type><words enclosure=\"rectangle\">A</words></direction-type><sound tempo=\"90\" dynamics=\"80\"/></direction>" +
            Note("C", 4, 2, 1) + Note("E", 4, 2, 1, "<chord/>") +
            "<note><rest/><duration>2</duration><voice>1</voice><staff>1</staff></note>" +
            "<note><grace/><pitch><step>A</step><octave>4</octave></pitch><voice>1</voice><staff>1</staff></note>" +
            Note("G", 4, 2, 1, "<tie type=\"start\"/>") +
            "<backup><duration>6</duration></backup>" + Note("F", 3, 6, 2, alter: 1) + "</measure>" +
            "<measure number=\"2\"><direction><direction-type><words>dolce</words></direction-type><sound tempo=\"120\"/></direction>" +
            Note("G", 4, 2, 1, "<tie type=\"stop\"/>") + Note("B", 4, 4, 1, alter: -1) +
            "<backup><duration>6</duration></backup><note><rest/><duration>6</duration><voice>5</voice><staff>2</staff></note></measure>";

        /// <summary>
        /// At divisions 2 one division is 22050. The rest fills 44100 to 88200, and the grace note
        /// takes no time and is dropped. The tied G4 becomes one note of 88200, listed where the
        /// tie starts. F#3 is 42 and Bb4 is 58, and notes stay in file order, not sorted by start.
        /// </summary>
        const string TwoStaffNotes = "48@0+44100/0 52@0+44100/0 55@88200+88200/0 42@0+132300/1 58@176400+88200/0";

        [Fact]
        public void OtherFileTypesAreRefused()
        {
            void AssertRefused(MusicConverter converter, string name)
            {
                ConversionResult result = converter.Convert(Write(name, "<score-partwise/>"));
                Assert.Equal(ConversionResult.Status.Failure, result.ConversionStatus);
                Assert.Equal("File type not supported (only .mid, .xml, .musicxml, .mxl)", result.Error);
                // A refused file leaves TelnerenData null.
                Assert.Null(converter.TelnerenData);
            }
            AssertRefused(new TELNERENMusicXmlConverter(), "song.txt");
            // An upper-case .MID name is refused like any other type.
            AssertRefused(new TELNERENMidiConverter(), "SONG.MID");
        }

        [Fact]
        public void TwoStaffScoreConverts()
        {
            string path = Score(TwoStaffScore);
            var converter = new TELNERENMusicXmlConverter();
            ConversionResult result = converter.Convert(path);

            Assert.Equal(ConversionResult.Status.Success, result.ConversionStatus);
            TELNERENData data = converter.TelnerenData;
            Assert.Equal(TwoStaffNotes, Notes(data.notes));
            // The second tempo starts with measure 2, at 6 divisions = 132300.
            Assert.Equal(new[] { (0, 90f), (132300, 120f) }, data.tempos.Select(t => (t.start, t.qnpm)));
            // A default of 60 at 0 comes before the 80 from <sound>.
            Assert.Equal(new[] { (0, 60f), (0, 80f) }, data.dynamics.Select(d => (d.start, d.dynamics)));
            Assert.Equal((3, 4), (data.info.beatsPerMeasure, data.info.beatType));
            // Sections come only with UseWordsForSections, and then only from boxed words, so
            // "dolce" is skipped.
            Assert.Empty(data.sections);

            converter = new TELNERENMusicXmlConverter { UseWordsForSections = true };
            converter.Convert(path);
            Assert.Equal(new[] { (0, "A") }, converter.TelnerenData.sections.Select(s => (s.start, s.title)));
        }

        [Fact]
        public void SingleStaffScoreWithoutStaffElementsFromMeasureZeroConverts()
        {
            string path = Score("<measure number=\"0\"><attributes><divisions>1</divisions></attributes>" +
                "<note><pitch><step>C</step><octave>4</octave></pitch><duration>1</duration></note></measure>");
            var converter = new TELNERENMusicXmlConverter();
            converter.Convert(path);

            // Without <staff> a note lands on staff 0, and a score with no time signature still
            // converts.
            Assert.Equal("48@0+44100/0", Notes(converter.TelnerenData.notes));
        }

        [Fact]
        public void CompressedScoreConvertsAlike()
        {
            var converter = new TELNERENMusicXmlConverter();
            ConversionResult result = converter.Convert(Mxl(Score(TwoStaffScore)));

            Assert.Equal(ConversionResult.Status.Success, result.ConversionStatus);
            Assert.Equal(TwoStaffNotes, Notes(converter.TelnerenData.notes));
        }

        [Fact]
        public void RepeatCopiesSectionWithoutFirstEndingAfterPickup()
        {
            string path = Score(
                "<measure number=\"0\" implicit=\"yes\"><attributes><divisions>1</divisions><time><beats>4</beats><beat-type>4</beat-type></time></attributes>" +
                Note("C", 4, 1, 1) + "</measure>" +
                "<measure number=\"1\"><barline location=\"left\"><repeat direction=\"forward\"/></barline>" + Note("E", 4, 4, 1) + "</measure>" +
                "<measure number=\"2\"><barline location=\"left\"><ending number=\"1\" type=\"start\"/></barline>" + Note("F", 4, 4, 1) +
                "<barline location=\"right\"><ending number=\"1\" type=\"stop\"/><repeat direction=\"backward\"/></barline></measure>" +
                "<measure number=\"3\"><barline location=\"left\"><ending number=\"2\" type=\"start\"/></barline>" + Note("G", 4, 4, 1) + "</measure>");
            var converter = new TELNERENMusicXmlConverter();
            converter.Convert(path);

            // The one-quarter pickup ends the first 4/4 bar of 176400, so it starts at 132300.
            // Then measure 1 plays at 176400, measure 2 at 352800, measure 1 again at 529200 and
            // measure 3 at 705600. The repeat returns to measure 1, not the pickup, and the first
            // ending is not replayed.
            Assert.Equal("48@132300+44100/0 52@176400+176400/0 53@352800+176400/0 52@529200+176400/0 55@705600+176400/0",
                Notes(converter.TelnerenData.notes));
        }

        [Fact]
        public void MeasureWithoutNumberIsCorrupt()
        {
            string path = Score("<measure><attributes><divisions>1</divisions></attributes>" + Note("C", 4, 1, 1) + "</measure>");

            // Every measure needs its number attribute.
            var exception = Assert.Throws<MusicXmlFormatException>(() => new TELNERENMusicXmlConverter().Convert(path));
            Assert.StartsWith("Corrupt MusicXML file", exception.Message);
        }
    }
}
