using NAudio.Midi;
using Xunit;

namespace TaldeNia.Tests
{
    public class MidiConverterTests
    {
        // Writes a file at 480 ticks per quarter note, each track closed by its end event.
        static string WriteMidi(params MidiEvent[][] tracks)
        {
            // Type 1 file. Each track needs at least one event, since Max throws on an empty
            // array.
            var events = new MidiEventCollection(1, 480);
            for (int i = 0; i < tracks.Length; i++)
            {
                IList<MidiEvent> track = events.AddTrack();
                foreach (MidiEvent midiEvent in tracks[i])
                    track.Add(midiEvent);
                track.Add(new MetaEvent(MetaEventType.EndTrack, 0, tracks[i].Max(e => e.AbsoluteTime)));
            }
            // Only reserves a unique path in the test folder; Export writes the content.
            string path = Files.Write(Guid.NewGuid() + ".mid", "");
            MidiFile.Export(path, events);
            return path;
        }

        // Track 0 plays on channel 2 (index 1) and track 1 on channel 1 (index 0); the second note is
        // released by a NoteOn of velocity 0.
        static string TwoTrackFile() => WriteMidi(
            new MidiEvent[]
            {
                new TimeSignatureEvent(0, 3, 2, 24, 8),
                new NoteEvent(0, 2, MidiCommandCode.NoteOn, 60, 100),
                new TempoEvent(600000, 480),
                new NoteEvent(480, 2, MidiCommandCode.NoteOff, 60, 0),
            },
            new MidiEvent[]
            {
                new NoteEvent(480, 1, MidiCommandCode.NoteOn, 48, 90),
                new NoteEvent(960, 1, MidiCommandCode.NoteOn, 48, 0),
            });

        [Fact]
        public void TwoTrackFileConverts()
        {
            var converter = new TELNERENMidiConverter();
            ConversionResult result = converter.Convert(TwoTrackFile());

            Assert.Equal(ConversionResult.Status.Success, result.ConversionStatus);
            Assert.Empty(result.Warnings);
            TELNERENData data = converter.TelnerenData;
            // Times count 44100 per quarter note, so 480 ticks gives 44100, unaffected by the
            // tempo event. MIDI key 60 is stored as 48.
            Assert.Equal("48@0+44100/0 36@44100+44100/1", Files.Notes(data.notes));
            // 600000 µs per quarter is 100 quarter notes per minute, starting at tick 480.
            Assert.Equal(new[] { (44100, 100f) }, data.tempos.Select(t => (t.start, t.qnpm)));
            // The denominator is a power of two: 2^2 = 4.
            Assert.Equal((3, 4), (data.info.beatsPerMeasure, data.info.beatType));
            // Only a default of 60 at 0 appears; note velocities add no dynamics.
            Assert.Equal(new[] { (0, 60f) }, data.dynamics.Select(d => (d.start, d.dynamics)));
        }

        [Fact]
        public void ChannelsGiveStaffs()
        {
            var converter = new TELNERENMidiConverter { UseMidiChannelsForTracks = true };
            converter.Convert(TwoTrackFile());

            // Staff is the channel index, so channel 2 gives 1 and channel 1 gives 0.
            Assert.Equal(new[] { 1, 0 }, converter.TelnerenData.notes.Select(n => n.staff));
        }

        [Fact]
        public void OneTrackWithoutTempoIsWarnedAndGetsDefaultTempo()
        {
            string path = WriteMidi(new MidiEvent[]
            {
                new NoteEvent(0, 1, MidiCommandCode.NoteOn, 60, 100),
                new NoteEvent(240, 1, MidiCommandCode.NoteOff, 60, 0),
            });
            var converter = new TELNERENMidiConverter();
            ConversionResult result = converter.Convert(path);

            Assert.Equal(new[] { "Unexpected number of MIDI tracks: 1 (expected 2)." }, result.Warnings);
            Assert.Equal(new[] { (0, 120f) }, converter.TelnerenData.tempos.Select(t => (t.start, t.qnpm)));
            // 240 ticks is half a quarter, or 22050. With no tempo event the tempo is 120 from 0.
            Assert.Equal("48@0+22050/0", Files.Notes(converter.TelnerenData.notes));
        }
    }
}
