using System;
using System.Collections.Generic;
using System.Linq;

using System.IO;

namespace TaldeNia
{
    public abstract class MusicConverter
    {
        #region Protected Properties

        protected int beatsPerMeasure;
        protected int beatType;
        protected List<NoteObject> noteObjects;
        protected List<DynamicsObject> dynamicsObjects;
        protected List<TempoObject> tempoObjects;
        protected List<SectionObject> sectionObjects;

        protected abstract void LoadFile(string path);
        protected abstract List<string> AllowedFileTypes { get; }

        #endregion

        #region Public Properties

        public TELNERENData TelnerenData { get; set; }

        public bool AutoGenerateFingering { get; set; }

        public bool UseWordsForSections { get; set; }

        public bool UseMidiChannelsForTracks { get; set; }

        public ConversionResult Result { get; set; }

        #endregion

        #region Public Methods

        /// <summary>
        /// Only the extension is checked, and case-sensitively against AllowedFileTypes, so ".MID"
        /// fails unless the subclass lists it. A rejected file returns Failure without calling
        /// LoadFile.
        /// </summary>
        public ConversionResult Convert(string path)
        {
            Result = new ConversionResult();
            var extension = Path.GetExtension(path);
            if (!AllowedFileTypes.Contains(extension))
            {
                Result.ConversionStatus = ConversionResult.Status.Failure;
                Result.Error = "File type not supported (only .mid, .xml, .musicxml, .mxl)";
                return Result;
            }

            // LoadFile must fill beatsPerMeasure, beatType and all four object lists before this
            // point, since they are copied into TelnerenData as they stand.
            LoadFile(path);


            var telnerenInfo = new TELNERENInfo
            {
                beatsPerMeasure = beatsPerMeasure,
                beatType = beatType,
            };

            // The lists are assigned by reference, so TelnerenData shares them with this converter
            // rather than holding copies.
            TelnerenData = new TELNERENData
            {
                info = telnerenInfo,
                notes = noteObjects,
                tempos = tempoObjects,
                dynamics = dynamicsObjects,
                sections = sectionObjects
            };

            return Result;
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Compute the fingering properties of all the notes in <see cref="noteObjects"/>.
        /// This should be called once all the notes are added to <see cref="noteObjects"/>.
        /// </summary>
        protected void GenerateFingering()
        {
            if (!AutoGenerateFingering) return;

            // Staff 0 is fingered as the top hand and staff 1 as the bottom hand; notes on any
            // other staff keep their existing finger.
            var topNotes = noteObjects.Where(obj => obj.staff == 0).ToArray();
            var bottomNotes = noteObjects.Where(obj => obj.staff == 1).ToArray();

            var topMidiNotes = topNotes.Select(obj => obj.note).ToArray();
            var bottomMidiNotes = bottomNotes.Select(obj => obj.note).ToArray();

            var fingering = new Fingering();
            // Each hand is fingered as one sequence in list order, so noteObjects should already
            // be in playing order.
            int[] topFingers = fingering.GetOptimalFingersDP(topMidiNotes);
            int[] bottomFingers = fingering.GetOptimalFingersDP(bottomMidiNotes);

            for (int i = 0; i < topFingers.Length; ++i)
                topNotes[i].finger = topFingers[i];

            for (int i = 0; i < bottomFingers.Length; ++i)
            {
                // The bottom hand reuses the same solver and mirrors the result, so finger f
                // becomes 6 - f: 1 becomes 5 and 5 becomes 1.
                bottomNotes[i].finger = 6 - bottomFingers[i];
                // A solver result of 0 would mirror to 6, so it is mapped back to 0 to stay within
                // the 0 to 5 range.
                if (bottomNotes[i].finger == 6)
                    bottomNotes[i].finger = 0;
            }
        }

        #endregion
    }
}
