/*
 * Reads MIDI and MusicXML scores into the shared note, tempo, dynamics and section lists of
 * MusicConverter, plus two helpers that copy a row or column out of a 2D array. Both converters
 * express time in ticks where one quarter note is 44100 ticks, and map pitches so that middle C
 * (MIDI 60, MusicXML C4) becomes key index 48. The MIDI converter pairs key-down and key-up
 * messages through a per-key slot array. The MusicXML converter walks measures in document order,
 * keeps a running time per voice, and at every measure end it aligns all voices to the furthest
 * one. It also replays repeat sections by copying captured notes, and shifts pickup measures.
 */
using System;
using System.Xml;
using System.Collections.Generic;
using System.Linq;
using Sanford.Multimedia.Midi;
using System.Globalization;

namespace TaldeNia
{
	public static class ArrayExt
	{
		/// <summary>
		/// Copies one row by byte offset, which relies on row-major layout: row r starts r*cols
		/// elements in. For int[3,4] and row 2 the copy starts at byte 2*4*4 = 32 and takes 16
		/// bytes. Buffer.BlockCopy only accepts primitive arrays, hence the type check.
		/// </summary>
		public static T[] GetRow<T>(this T[,] array, int row)
		{
			if (!typeof(T).IsPrimitive)
				throw new InvalidOperationException("Not supported for managed types.");

			if (array == null)
				throw new ArgumentNullException("array");

			int cols = array.GetUpperBound(1) + 1;
			T[] result = new T[cols];

			int size;

			// Marshal.SizeOf reports marshalled sizes (bool as 4, char as 1), which differ from
			// the in-memory element sizes BlockCopy uses, so these two are set by hand.
			if (typeof(T) == typeof(bool))
				size = 1;
			else if (typeof(T) == typeof(char))
				size = 2;
			else
				size = System.Runtime.InteropServices.Marshal.SizeOf<T>();

			Buffer.BlockCopy(array, row * cols * size, result, 0, cols * size);

			return result;
		}

		/// <summary>
		/// Unlike GetRow this reads element by element, so it works for any element type.
		/// </summary>
		public static T[] GetColumn<T>(this T[,] matrix, int columnNumber)
		{
			return Enumerable.Range(0, matrix.GetLength(0))
					.Select(x => matrix[x, columnNumber])
					.ToArray();
		}
	}

	/// <summary>
	/// Turns a MIDI sequence into notes, tempo changes and a time signature.
	/// </summary>
	public class TELNERENMidiConverter : MusicConverter
	{
		/// <summary>
		/// Key slots 0..96 in noteEvents, indexed by MIDI note number minus 12.
		/// </summary>
		const int TotalKeyCount = 97;
		const int SampleRate = 44100;

		protected override List<string> AllowedFileTypes => new List<string> { ".mid" };

		Sequence sequence;

		public TELNERENMidiConverter() : base()
		{

		}

		/// <summary>
		/// Resets every output list before parsing, so the converter instance can load several
		/// files in turn.
		/// </summary>
		protected override void LoadFile(string path)
		{
			sequence = new Sequence(path);
			noteObjects = new List<NoteObject>();
			tempoObjects = new List<TempoObject>();
			dynamicsObjects = new List<DynamicsObject>();
			sectionObjects = new List<SectionObject>();

			beatsPerMeasure = 4;
			beatType = 4;

			ParseMidi();

			// MIDI allows a piece to not contain a tempo change at the start.
			if (tempoObjects.Count == 0)
			{
				tempoObjects.Add(new TempoObject(0, 120f, 30f));
			}

			// One fixed dynamics level at time zero is the only dynamics data this converter
			// produces.
			dynamicsObjects.Add(new DynamicsObject(0, 60));
		}

		/// <summary>
		/// Holds the pending key-down for each key until its release arrives; the array is shared
		/// across all tracks.
		/// </summary>
		NoteEvent[] noteEvents = new NoteEvent[TotalKeyCount];

		void ParseMidi()
		{
			noteObjects = new List<NoteObject>();

			int trackIndex = 0;
			foreach (Track track in sequence)
			{
				for (int j = 0; j < track.Count; j++)
				{
					MidiEvent evt = track.GetMidiEvent(j);
					if (evt.MidiMessage.MessageType == MessageType.Channel)
					{
						ChannelMessage midiMsg = evt.MidiMessage as ChannelMessage;
						// With SampleRate per quarter note, a track at 480 divisions puts an event
						// at 960 divisions at tick 88200.
						int timestamp = DivsToTicks(evt.AbsoluteTicks);
						if (midiMsg.Command == ChannelCommand.NoteOn)
						{
							int noteIndex = midiMsg.Data1 - 12;
							if (midiMsg.Data2 == 0)
							{
								// A NoteOn command with zero velocity indicates that the key is released.
								CreateNoteEvent(evt, midiMsg, noteIndex, trackIndex);
							}
							else
							{
								noteEvents[noteIndex] = new NoteEvent(noteIndex, timestamp);
							}
						}
						else if (midiMsg.Command == ChannelCommand.NoteOff)
						{
							int noteIndex = midiMsg.Data1 - 12;
							CreateNoteEvent(evt, midiMsg, noteIndex, trackIndex);
						}
					}
					else if (evt.MidiMessage.MessageType == MessageType.Meta)
					{
						MetaMessage metaMsg = evt.MidiMessage as MetaMessage;
						int timestamp = DivsToTicks(evt.AbsoluteTicks);
						if (metaMsg.MetaType == MetaType.Tempo)
						{
							TempoChangeBuilder builder = new TempoChangeBuilder(metaMsg);
							// MIDI gives microseconds per quarter note, so 500000 becomes 120
							// quarter notes per minute.
							int quarterNotesPerMinute = 60000000 / builder.Tempo;
							tempoObjects.Add(new TempoObject(timestamp, quarterNotesPerMinute, 0));
						}
						else if (metaMsg.MetaType == MetaType.TimeSignature)
						{
							TimeSignatureBuilder timeSignatureBuilder = new TimeSignatureBuilder(metaMsg);
							// Only the last time signature met in any track is kept.
							beatsPerMeasure = timeSignatureBuilder.Numerator;
							beatType = timeSignatureBuilder.Denominator;
						}
					}
				}

				trackIndex++;
			}

			// The track index serves as the hand unless channels are used, so two tracks are
			// expected.
			if (trackIndex != 2)
			{
				Result.Warnings.Add("Unexpected number of MIDI tracks: " + trackIndex + " (expected 2).");
			}
		}

		/// <summary>
		/// Closes the note opened on this key: with no pending key-down the release is ignored,
		/// otherwise the duration is release time minus start time. Clearing the slot makes a
		/// second release of the same key do nothing.
		/// </summary>
		void CreateNoteEvent(MidiEvent ev, ChannelMessage msg, int noteIndex, int trackIndex)
		{
			if (noteEvents[noteIndex] == null)
				return;

			int timestamp = DivsToTicks(ev.AbsoluteTicks);
			// Despite its name, deltaTime holds the absolute start tick of the pending key-down.
			int duration = timestamp - noteEvents[noteIndex].deltaTime;
			int hand = (UseMidiChannelsForTracks) ? msg.MidiChannel : trackIndex;

			noteObjects.Add(new NoteObject(noteIndex, noteEvents[noteIndex].deltaTime, duration, hand));             
			noteEvents[noteIndex] = null;
		}

		int DivsToTicks(int divs)
		{
			return (int)((double)divs / sequence.Division * SampleRate);
		}

		/// <summary>
		/// Only the start tick is read back; note is stored but not used by the converter.
		/// </summary>
		class NoteEvent
		{
			public int note;
			public int deltaTime;

			public NoteEvent(int note, int deltaTime)
			{
				this.note = note;
				this.deltaTime = deltaTime;
			}
		}
	}

	/// <summary>
	/// Turns a MusicXML (or zipped .mxl) score into notes, tempo, dynamics and rectangle-enclosed
	/// section labels, with fingering read from the score or generated afterwards.
	/// </summary>
	public class TELNERENMusicXmlConverter : MusicConverter
	{
		const int KeyCount = 97;
		const int SampleRate = 44100;
		/// <summary>
		/// Voice numbers from the XML, minus one, index the per-voice arrays of this size.
		/// </summary>
		const int NoOfVoices = 8;

		protected override List<string> AllowedFileTypes => new List<string> { ".musicxml", ".xml", ".mxl" };

		int divisions;
		/// <summary>
		/// Quarter notes in one measure, e.g. 6/8 gives 6 * 4/8 = 3; tempo values are divided by
		/// this.
		/// </summary>
		int quarterNotesPerMeasure;
		float currentDynamics;
		//This variable indicates the "current time".
		int[] currentVoiceTimestamp;

		/// <summary>
		/// The last note duration per voice, used to rewind the voice when the next note is a chord
		/// member.
		/// </summary>
		int[] previousDuration;

		/// <summary>
		/// The tick where the next measure starts; every voice is reset to it after each measure
		/// and after a repeat is played back.
		/// </summary>
		int currentMeasureTimestamp;

		// If an index in tieBuffer is non-null, that means the pitch has a <tie type = "start"/> XML tag.
		NoteObject[] tieBuffer;

		/// <summary>
		/// Notes captured since the last forward repeat (or "X" measure), copied again when the
		/// backward repeat barline is reached.
		/// </summary>
		List<NoteObject> repeatSectionNotes;
		bool isInRepeatSection;

		NoteObject previousNoteObject;
		/// <summary>
		/// Position of the current note within its chord, 0 for the first note.
		/// </summary>
		int currentChordNoteIndex;
		/// <summary>
		/// Fingers from a non-chord note with several fingerings, held for the next chord of
		/// matching size.
		/// </summary>
		int[] previousChordFingers;
		bool containsFingering;

		/// <summary>
		/// The 'x' entries fill the black-key positions, so the index of a letter is its semitone
		/// above C: 'C' is 0, 'E' is 4, 'B' is 11.
		/// </summary>
		List<char> noteSteps = new List<char> 
		{
			'C', 'x', 'D', 'x', 'E', 'F', 'x', 'G', 'x', 'A', 'x', 'B'
		};

		float bpm = 120f;


		public TELNERENMusicXmlConverter()
		{

		}

		/// <summary>
		/// Sets up the per-voice clocks and buffers, then handles each measure's notes, attributes,
		/// directions and barlines in document order. After each measure it aligns all voices to
		/// the furthest one.
		/// </summary>
		protected override void LoadFile(string path)
		{
			noteObjects = new List<NoteObject>();
			tempoObjects = new List<TempoObject>();
			dynamicsObjects = new List<DynamicsObject>();
			sectionObjects = new List<SectionObject>();
			XmlDocument doc;

			if (path.EndsWith(".mxl"))
			{
				doc = ZipUtil.UnzipMXL(path);
			}
			else
			{
				doc = new XmlDocument();
				doc.Load(path);
			}
			
			XmlNodeList measures = doc.GetElementsByTagName("measure");


			currentVoiceTimestamp = new int[NoOfVoices];
			previousDuration = new int[NoOfVoices];

			tieBuffer = new NoteObject[KeyCount];

			repeatSectionNotes = new List<NoteObject>();
			// Capture starts on, so a backward repeat with no forward repeat replays from the
			// beginning.
			isInRepeatSection = true;

			//MusicXML allows a piece to not contain a tempo change at the start.
			tempoObjects.Add(new TempoObject(0, 120f, 30f));
			dynamicsObjects.Add(new DynamicsObject(0, 60));

			containsFingering = false;

			foreach (XmlNode measureNode in measures)
			{
				string measureNumber = measureNode.Attributes["number"]?.Value;
				if (measureNumber == null)
				{
					throw new MusicXmlFormatException("Missing measure number attribute");
				}


				//This allows measures that are not ordered sequentially to be read properly.
				if (measureNumber.StartsWith("X"))
				{
					isInRepeatSection = true;
					repeatSectionNotes.Clear();
				}

				foreach (XmlNode child in measureNode.ChildNodes)
				{
					if (child.Name == "note")
					{
						ParseNote(child);


					}
					else if (child.Name == "attributes")
					{
						XmlNode divisionsNode = child.SelectSingleNode("divisions");
						if (divisionsNode != null)
							divisions = int.Parse(divisionsNode.InnerText);

						XmlNode timeNode = child.SelectSingleNode("time");
						if (timeNode != null)
						{
							beatsPerMeasure = int.Parse(timeNode.SelectSingleNode("beats").InnerText);
							beatType = int.Parse(timeNode.SelectSingleNode("beat-type").InnerText);
							quarterNotesPerMeasure = (int)(beatsPerMeasure * (4f / beatType));
						}
					}
					else if (child.Name == "direction")
					{
						// Directions are always timed by voice 0's clock.
						int voiceIndex = 0;
						XmlNode directionNode = child.SelectSingleNode("direction-type");
						XmlNode wedgeNode = directionNode.SelectSingleNode("wedge");
						

						if (wedgeNode != null)
						{
							string wedgeType = wedgeNode.Attributes["type"].Value;
							if (wedgeType == null)
								throw new MusicXmlFormatException("Missing wedge type attribute");

							if (wedgeType == "crescendo" || wedgeType == "diminuendo")
							{
								//Add a crescendo/decrescendo of the current voice
								dynamicsObjects.Add(new DynamicsObject(currentVoiceTimestamp[voiceIndex], currentDynamics));
							}
						}

						XmlNode sectionNode = directionNode.SelectSingleNode("words");
						if (sectionNode != null && UseWordsForSections)
						{
							XmlAttribute enclosureAttribute = sectionNode.Attributes["enclosure"];
							if (enclosureAttribute != null && enclosureAttribute.Value == "rectangle")
							{
								string sectionName = sectionNode.InnerText;
								sectionObjects.Add(new SectionObject(currentVoiceTimestamp[voiceIndex], sectionName));
							}
						}

						XmlNode soundNode = child.SelectSingleNode("sound");
						if (soundNode != null)
						{
							XmlAttribute tempoAttribute = soundNode.Attributes["tempo"];
							if (tempoAttribute != null)
							{
								float measureTempo = float.Parse(tempoAttribute.Value, CultureInfo.InvariantCulture);
								//We need to convert this to a tempo of one quarter note
								bpm = measureTempo / quarterNotesPerMeasure;
								int deltaTime = currentVoiceTimestamp[voiceIndex];
								TempoObject tempo = new TempoObject(deltaTime, measureTempo, bpm);
								// A tempo at time zero replaces the default 120 entry rather than
								// adding a second one at the same time.
								if (deltaTime == 0 && tempoObjects.Count > 0) {
									tempoObjects[0] = tempo;
								} else {
									tempoObjects.Add(tempo);
								}
							}

							XmlAttribute dynamicsAttribute = soundNode.Attributes["dynamics"];
							if (dynamicsAttribute != null)
							{
								currentDynamics = float.Parse(dynamicsAttribute.Value, CultureInfo.InvariantCulture);
								dynamicsObjects.Add(new DynamicsObject(currentVoiceTimestamp[voiceIndex], currentDynamics));
							}
						}

					}
					else if (child.Name == "barline")
					{
						XmlNode repeatNode = child.SelectSingleNode("repeat");
						if (repeatNode != null)
						{


							string repeatDirection = repeatNode.Attributes["direction"]?.Value;

							if (repeatDirection == null)
							{
								throw new MusicXmlFormatException("Missing repeat direction attribute");
							}

							if (repeatDirection == "forward")
							{
								isInRepeatSection = true;
								repeatSectionNotes.Clear();
							}
							else if (repeatSectionNotes.Count > 0)
							{

								//This is the first note of the repeat section.
								//We use this to calculate where the end of the section is.
								int alignOffset = repeatSectionNotes[0].start;

								currentMeasureTimestamp = currentVoiceTimestamp.Max();

								foreach (NoteObject repeatNote in repeatSectionNotes)
								{
									NoteObject newRepeatNote = repeatNote.WithStart(currentMeasureTimestamp + (repeatNote.start - alignOffset));
									noteObjects.Add(newRepeatNote);
								}

								//This is the note with the largest start timestamp.
								NoteObject endNote = repeatSectionNotes.OrderByDescending(n => n.start).First();

								// The end of the note with the latest start decides where the
								// replay ends and the next measure begins.
								currentMeasureTimestamp = currentMeasureTimestamp + endNote.start + endNote.duration - alignOffset;


								UpdateCurrentVoiceTimestamps();
								repeatSectionNotes.Clear();
							}
						}
						else
						{
							XmlNode endingNode = child.SelectSingleNode("ending");
							// A first ending is excluded from the capture, so only the shared part
							// of the section is replayed.
							if (endingNode != null && endingNode.Attributes["number"].Value == "1" && endingNode.Attributes["type"].Value == "start")
							{
								//Stop playing the first half of the repeat section.
								isInRepeatSection = false;
							}
						}

					}
				}

				// The furthest voice sets the measure end, so shorter voices are padded to it.
				currentMeasureTimestamp = currentVoiceTimestamp.Max();
				if (measureNumber == "0" && measureNode.Attributes["implicit"]?.Value == "yes")
				{
					// Push pickup-measures.
					int measureDuration = (int)((beatsPerMeasure * (4f / beatType)) * SampleRate);
					foreach (NoteObject noteObject in noteObjects)
					{
						noteObject.start = measureDuration - currentMeasureTimestamp + noteObject.start;
					}
					currentMeasureTimestamp = measureDuration;
				}

				
				UpdateCurrentVoiceTimestamps();
			}

			if (!containsFingering)
			{
				// Fingering is generated only when no note in the whole score carried fingering.
				GenerateFingering();
			}
		}


		/// <summary>
		/// Handles one note: rests only advance their voice, pitched notes build a NoteObject at
		/// the voice's current time, adjusted for chords, arpeggios, grace notes, ties, duplicates
		/// and fingering. The staff number becomes the hand of the note.
		/// </summary>
		void ParseNote(XmlNode noteNode)
		{
			XmlNode pitchNode = noteNode.SelectSingleNode("pitch");

			int voiceIndex = 0;
			XmlNode voiceNode = noteNode.SelectSingleNode("voice");
			if (voiceNode != null)
			{
				voiceIndex = int.Parse(voiceNode.InnerText) - 1;
			}

			int staffIndex = 0;
			XmlNode staffNode = noteNode.SelectSingleNode("staff");
			if (staffNode != null)
			{
				staffIndex = int.Parse(staffNode.InnerText) - 1;
			}

			if (pitchNode != null)
			{
				string decoration = null;
				bool isChord = noteNode.SelectSingleNode("chord") != null;

				//arpeggiate means that the chord note should be delayed.
				bool arpeggiate = noteNode.SelectSingleNode("notations/arpeggiate") != null;
				bool shouldAddNote = true;
				int arpeggioOffset = 0;

				if (isChord)
				{
					// A chord member sounds with the note before it, so the voice is stepped back
					// by that note's duration.
					currentVoiceTimestamp[voiceIndex] -= previousDuration[voiceIndex];
					currentChordNoteIndex++;

					if (arpeggiate)
					{
						// Each further chord note of an arpeggio starts 100 ticks later than the
						// one before it, by its position in the chord; the offset is taken off the
						// voice again after the note.
						arpeggioOffset = currentChordNoteIndex * 100;
						currentVoiceTimestamp[voiceIndex] += arpeggioOffset;
					}
				}
				else
				{
					currentChordNoteIndex = 0;
					if (arpeggiate)
					{
						// Only the first note of an arpeggiated chord carries the decoration;
						// later members get the time offset instead.
						decoration = "arpeggio";
					}
				}

				XmlNode stepNode = pitchNode.SelectSingleNode("step");
				if (stepNode == null)
				{
					throw new MusicXmlFormatException("Error in pitch node");
				}
				char noteStep = char.Parse(stepNode.InnerText);

				int alter = 0;
				XmlNode alterNode = pitchNode.SelectSingleNode("alter");
				if (alterNode != null)
				{
					alter = int.Parse(alterNode.InnerText);
				}

				XmlNode octaveNode = pitchNode.SelectSingleNode("octave");
				if (octaveNode == null)
				{
					throw new MusicXmlFormatException("Error in pitch node");
				}
				int octave = int.Parse(octaveNode.InnerText);

				// F#4 gives 48 + 5 + 1 = 54.
				int noteIndex = GetMidiNote(noteStep, alter, octave);



				int duration = 0;
				if (noteNode.SelectSingleNode("grace") != null)
				{
					//Graces can be for an unspecified length or even a length of zero, which would mess up our calculations, so we just ignore
					//them.
					duration = 0;
					// The grace note still goes through tie and fingering handling, but is never
					// added and does not advance its voice.
					shouldAddNote = false;
				}
				else
				{
					XmlNode durationNode = noteNode.SelectSingleNode("duration");
					if (durationNode == null)
					{
						throw new MusicXmlFormatException("Missing duration node");
					}
					duration = DivsToTicks(int.Parse(durationNode.InnerText));
				}

				NoteObject noteObject = new NoteObject(noteIndex, currentVoiceTimestamp[voiceIndex], duration, staffIndex);
				if (DoesNoteExist(noteIndex, currentVoiceTimestamp[voiceIndex]))
				{
					// If there's already a note object with the same timestamp and key, don't allow this to add another indentical, duplicate key.
					// Duplicate keys would cause a crash/unexpected behaviors.
					shouldAddNote = false;
				}


				var tieNodes = noteNode.SelectNodes("tie");
				if (tieNodes.Count > 0)
				{
					string tieType = tieNodes[0].Attributes["type"]?.InnerText;
					if (tieType == null)
					{
						throw new MusicXmlFormatException("Missing tie type attribute");
					}

					if (tieType == "start")
					{
						// The buffered object is the same one added to noteObjects, so extending
						// its duration on a later stop changes the listed note.
						tieBuffer[noteIndex] = noteObject;
					}
					else if (tieType == "stop")
					{
							// Apparently it can happen that tieType == "stop" but tieBuffer[noteIndex] == null... no idea why.
							// To fix this, we nust add a null-check for tieBuffer[noteIndex].
						if (tieBuffer[noteIndex] != null)
						{
							tieBuffer[noteIndex].duration += duration;
							// The stopping half of a tie is merged into the started note instead
							// of sounding again.
							shouldAddNote = false;
						}
					}
				}

				XmlNode fingeringNode = noteNode.SelectSingleNode("notations/technical/fingering");

				// True on the last note of a chord whose size matches the saved finger list, so
				// the saved fingers get applied at that point.
				bool repeatFinger = (previousChordFingers != null &&
									currentChordNoteIndex == previousChordFingers.Length - 1);

				if ((fingeringNode != null && !string.IsNullOrEmpty(fingeringNode.InnerText)) || repeatFinger)
				{
					var fingers = new int[]{};
					if (repeatFinger)
					{
						fingers = previousChordFingers;
					}
					else
					{
						var fingersString = fingeringNode.InnerText;
						if (fingersString.Contains('-'))
							fingersString = fingersString.Substring(0, 1);
						fingers = fingersString.Split('\n').Select(f => int.Parse(f)).ToArray();
					}
					noteObject.finger = fingers[0];
					if (fingers.Length > 1)
					{
						// If fingering occurs on a non-chord note, let's save it to previousChordFingers in case there's another chord to apply these fingers to.
						if (!isChord)
						{
							previousChordFingers = fingers;
						}
						else
						{
							for (int i = 1 ; i < fingers.Length ; i++)
							{
								// The current note is not yet in the list, so fingers[1] goes to
								// the previous chord note, fingers[2] to the one before it. With
								// saved [1,3,5] on a three-note chord, the last note gets 1, the
								// middle 3 and the first 5.
								noteObjects[noteObjects.Count - i].finger = fingers[i];
							}	
						}
					}

					// If this was a repeat chord, clear the saved previousChordFingers.
					if (isChord && previousChordFingers != null)
					{
						previousChordFingers = null;
					}

					containsFingering = true;
				}

				XmlNode articulationNode = noteNode.SelectSingleNode("notations/articulations");
				if (articulationNode != null)
				{
					// Only the first articulation is kept, stored by its element name, e.g.
					// "staccato".
					noteObject.accent = articulationNode.FirstChild.Name;
				}
				if (isChord)
				{
					// Chord members copy the accent of the last added note, overriding their own
					// articulation.
					noteObject.accent = previousNoteObject.accent;
				}

				noteObject.decoration = decoration;

				if (shouldAddNote)
				{
					noteObjects.Add(noteObject);
					previousNoteObject = noteObject;
					if (isInRepeatSection)
						repeatSectionNotes.Add(noteObject);



				}
				// Subtracting the arpeggio offset undoes the shift added before the note, so the
				// voice advances by the plain duration.
				currentVoiceTimestamp[voiceIndex] += duration - arpeggioOffset;
				previousDuration[voiceIndex] = duration;
			}
			else
			{
				//No pitch: the note only advances the voice's time.
				int duration = DivsToTicks(int.Parse(noteNode.SelectSingleNode("duration").InnerText));
				currentVoiceTimestamp[voiceIndex] += duration;
			}
		}

		/// <summary>
		/// Octave times twelve plus the semitone; C4 gives 48.
		/// </summary>
		int GetMidiNote(char step, int alter, int octave)
		{

			int noteIndex = noteSteps.IndexOf(step) + alter;


			return octave * 12 + noteIndex;
		}

		int DivsToTicks(int divs)
		{
			// Divisions 2 and a duration of 1 give half a quarter note, 22050 ticks.
			return (int)((double)divs / divisions * SampleRate);
		}


		/// <summary>
		/// Linear scan over every note added so far.
		/// </summary>
		bool DoesNoteExist(int noteIndex, int timestamp)
		{
			return noteObjects.Any(obj => obj.note == noteIndex && obj.start == timestamp);
		}

		void UpdateCurrentVoiceTimestamps()
		{
			for (int i = 0 ; i < currentVoiceTimestamp.Length ; i++)
			{
				currentVoiceTimestamp[i] = currentMeasureTimestamp;
			}
		}

	}
}
