// Stand-in for the Sanford.Multimedia.Midi package, which no registry here serves. It holds only the
// members that TaldeNia's MIDI converter calls, and hands the reading of the file on to NAudio.Midi:
// NAudio's events are mapped onto the types below, and nothing here parses the file itself.
using System.Collections;
using System.Collections.Generic;
using NAudio.Midi;

namespace Sanford.Multimedia.Midi
{
    public enum MessageType { Channel, SystemExclusive, Meta }

    // The values are the status nibbles of the MIDI standard, as in NAudio's MidiCommandCode.
    public enum ChannelCommand
    {
        NoteOff = 0x80, NoteOn = 0x90, PolyPressure = 0xA0, Controller = 0xB0,
        ProgramChange = 0xC0, ChannelPressure = 0xD0, PitchWheel = 0xE0
    }

    // The values are the meta event types of the MIDI file format; the others keep their number.
    public enum MetaType { Tempo = 0x51, TimeSignature = 0x58 }

    public interface IMidiMessage
    {
        MessageType MessageType { get; }
    }

    public class ChannelMessage : IMidiMessage
    {
        readonly int message;

        // The short message packs the status byte, then Data1 and Data2 in the next two bytes.
        internal ChannelMessage(int shortMessage) { message = shortMessage; }

        public MessageType MessageType => MessageType.Channel;
        public ChannelCommand Command => (ChannelCommand)(message & 0xF0);
        public int MidiChannel => message & 0x0F;
        public int Data1 => (message >> 8) & 0x7F;
        public int Data2 => (message >> 16) & 0x7F;
    }

    public class MetaMessage : IMidiMessage
    {
        internal readonly MetaEvent Event;

        internal MetaMessage(MetaEvent metaEvent) { Event = metaEvent; }

        public MessageType MessageType => MessageType.Meta;
        public MetaType MetaType => (MetaType)Event.MetaEventType;
    }

    public class SysExMessage : IMidiMessage
    {
        public MessageType MessageType => MessageType.SystemExclusive;
    }

    public class TempoChangeBuilder
    {
        public TempoChangeBuilder(MetaMessage message)
        {
            Tempo = ((TempoEvent)message.Event).MicrosecondsPerQuarterNote;
        }

        // Microseconds per quarter note.
        public int Tempo { get; }
    }

    public class TimeSignatureBuilder
    {
        public TimeSignatureBuilder(MetaMessage message)
        {
            var timeSignature = (TimeSignatureEvent)message.Event;
            Numerator = timeSignature.Numerator;
            // The file stores the beat type as a power of two.
            Denominator = 1 << timeSignature.Denominator;
        }

        public int Numerator { get; }
        public int Denominator { get; }
    }

    public class MidiEvent
    {
        internal MidiEvent(NAudio.Midi.MidiEvent midiEvent)
        {
            AbsoluteTicks = (int)midiEvent.AbsoluteTime;
            if (midiEvent is MetaEvent metaEvent)
                MidiMessage = new MetaMessage(metaEvent);
            else if (midiEvent.CommandCode < MidiCommandCode.Sysex)
                MidiMessage = new ChannelMessage(midiEvent.GetAsShortMessage());
            else
                MidiMessage = new SysExMessage();
        }

        public int AbsoluteTicks { get; }
        public IMidiMessage MidiMessage { get; }
    }

    public class Track
    {
        readonly IList<NAudio.Midi.MidiEvent> events;

        internal Track(IList<NAudio.Midi.MidiEvent> events) { this.events = events; }

        public int Count => events.Count;

        public MidiEvent GetMidiEvent(int index) => new MidiEvent(events[index]);
    }

    public class Sequence : IEnumerable<Track>
    {
        readonly MidiFile file;

        public Sequence(string path)
        {
            // Not strict: a note left without a release is the converter's to handle.
            file = new MidiFile(path, false);
        }

        // Ticks per quarter note.
        public int Division => file.DeltaTicksPerQuarterNote;

        public IEnumerator<Track> GetEnumerator()
        {
            for (int i = 0; i < file.Tracks; i++)
                yield return new Track(file.Events[i]);
        }

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
