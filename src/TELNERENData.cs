// All objects need to be serialisable so that they can be copied to the clipboard, but JsonUtility can only
// serialise Unity types like MonoBehaviour, ScriptableObject or [Serialisable] attributed ones.
using System;
using System.Collections.Generic;

namespace TaldeNia
{
    /// <summary>
    /// The root object of the song data, with public fields so it can be serialized as a whole.
    /// </summary>
    [Serializable]
    public class TELNERENData
    {
        public TELNERENInfo info;
        public List<NoteObject> notes;
        public List<TempoObject> tempos;
        public List<DynamicsObject> dynamics;
        public List<SectionObject> sections;
    }

    [Serializable]
    public class TELNERENInfo
    {
        public int beatsPerMeasure;
        public int beatType;
    }

    #region Base classes

    /// <summary>
    /// Base class for all music objects.
    /// </summary>
    [Serializable]
    public abstract class MusicObject
    {
        /// <summary>
        /// Every object is placed on the same pulse timeline, so start values are comparable across
        /// lists.
        /// </summary>
        public int start;   // start time in pulses
    }

    #endregion

    #region TELNEREN objects

    /// <summary>
    /// Classes wrapping the different objects contained in a TELNEREN file.
    /// All are inherited from the <see cref="MusicObject"/> base class.
    /// </summary>
    /// <seealso cref="TaldeNia.MusicObject" />
    [Serializable]
    public class NoteObject : MusicObject
    {
        public int note;
        public int duration;
        public int staff;
        /// <summary>
        /// The automatic fingering leaves this in 0 to 5.
        /// </summary>
        public int finger;      // from 0 to 5
        public string accent;
        public string decoration;   // please use informal name specifications and separate things(s) with spaces.

        public NoteObject(int note, int start, int duration, int staff)
        {
            this.note = note;
            this.start = start;
            this.duration = duration;
            this.staff = staff;
        }

        /// <summary>
        /// Returns a new note at another start time with all other fields carried over, so the
        /// original note is left unchanged.
        /// </summary>
        public NoteObject WithStart(int newStart)
        {
            NoteObject copy = new NoteObject(note, newStart, duration, staff);
            copy.finger = finger;
            copy.accent = accent;
            copy.decoration = decoration;
            return copy;
        }
    }

    [Serializable]
    public class TempoObject : MusicObject
    {
        /// <summary>
        /// Both rates are stored because a beat can differ from a quarter note when beatType is not
        /// 4.
        /// </summary>
        public float qnpm; // quarter notes per minute
        public float bpm; // beats per minute

        public TempoObject(int start, float qnpm, float bpm)
        {
            this.start = start;
            this.qnpm = qnpm;
            this.bpm = bpm;
        }
    }

    [Serializable]
    public class DynamicsObject : MusicObject
    {
        public float dynamics;

        public DynamicsObject(int start, float dynamics)
        {
            this.start = start;
            this.dynamics = dynamics;
        }
    }

    [Serializable]
    public class SectionObject : MusicObject
    {
        public string title;

        public SectionObject(int start, string title)
        {
            this.start = start;
            this.title = title;
        }
    }

    #endregion
}
