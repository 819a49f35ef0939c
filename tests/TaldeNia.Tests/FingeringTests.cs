using Xunit;
using static TaldeNia.Tests.Files;

namespace TaldeNia.Tests
{
    public class FingeringTests
    {
        static readonly string[] Steps = { "C", "D", "E", "F", "G" };

        /// <summary>
        /// Staff 1 plays C4 to G4 and staff 2 plays C3 to G3, a quarter each. The backup of 5
        /// returns to the measure start, and any fingering goes on staff 1 only.
        /// </summary>
        static string FivePerStaff(string fingering = "") =>
            "<measure number=\"1\"><attributes><divisions>1</divisions><time><beats>5</beats><beat-type>4</beat-type></time></attributes>" +
            string.Concat(Steps.Select(step => Note(step, 4, 1, 1, fingering))) + "<backup><duration>5</duration></backup>" +
            string.Concat(Steps.Select(step => Note(step, 3, 1, 2))) + "</measure>";

        static List<NoteObject> Convert(string score, bool autoGenerate)
        {
            var converter = new TELNERENMusicXmlConverter { AutoGenerateFingering = autoGenerate };
            converter.Convert(Score(score));
            return converter.TelnerenData.notes;
        }

        [Fact]
        public void ScoreWithoutFingeringGetsFingers()
        {
            // The left hand mirrors the right, going 5 to 1 on rising notes. Without
            // auto-generation every finger stays 0.
            Assert.Equal(new[] { 1, 2, 3, 4, 5, 5, 4, 3, 2, 1 }, Convert(FivePerStaff(), true).Select(n => n.finger));
            Assert.All(Convert(FivePerStaff(), false), n => Assert.Equal(0, n.finger));
        }

        [Fact]
        public void ScoreFingeringAndArticulationsAreKept()
        {
            List<NoteObject> notes = Convert(FivePerStaff("<notations><technical><fingering>3</fingering></technical><articulations><staccato/></articulations></notations>"), true);

            // Any fingering in the score stops generation, so staff 2 keeps 0.
            Assert.Equal(new[] { 3, 3, 3, 3, 3, 0, 0, 0, 0, 0 }, notes.Select(n => n.finger));
            Assert.Equal("staccato", notes[0].accent);
        }

        [Fact]
        public void FingersFollowTheHand()
        {
            var fingering = new Fingering();

            Assert.Equal(new[] { 5, 4, 3, 2, 1 }, fingering.GetOptimalFingersDP(new[] { 55, 53, 52, 50, 48 }));
            Assert.Empty(fingering.GetOptimalFingersDP(new int[0]));

            int[] scale = { 48, 50, 52, 53, 55, 57, 59, 60 };
            int[] fingers = fingering.GetOptimalFingersDP(scale);
            Assert.Equal(scale.Length, fingers.Length);
            // Eight notes exceed five fingers, so the only check is that no finger repeats on
            // adjacent notes.
            for (int i = 1; i < scale.Length; i++)
                Assert.NotEqual(fingers[i - 1], fingers[i]);
        }
    }
}
