using System;
using System.Linq;

namespace TaldeNia
{
    /// <summary>
    /// Chooses a finger, 1 (thumb) to 5, for each note of one hand, fingered as a right hand.
    /// </summary>
    public class Fingering
    {
        const int FingerCount = 5;
        // A different note on the same finger costs more than any stretch between two fingers.
        const int SameFingerCost = 20;
        const int ThumbOnBlackKeyCost = 3;

        // Where each finger lies in a five-finger position, in semitones from the thumb: thumb to
        // little finger spans C to G.
        static readonly int[] FingerPosition = { 0, 2, 4, 5, 7 };

        static readonly bool[] IsBlackKey = { false, true, false, true, false, false, true, false, true, false, true, false };

        public Fingering()
        {
        }

        /// <summary>
        /// Returns one finger for each key index in <paramref name="notes"/>, in the same order: the
        /// sequence whose sum of costs over consecutive notes is the smallest.
        /// </summary>
        public int[] GetOptimalFingersDP(int[] notes)
        {
            int count = notes.Length;
            if (count == 0)
                return new int[0];

            // cost[i, f] is the cheapest fingering of notes 0 to i that puts finger f on note i, and
            // previous[i, f] the finger on note i - 1 that it comes from.
            var cost = new int[count, FingerCount];
            var previous = new int[count, FingerCount];

            for (int f = 0; f < FingerCount; ++f)
                cost[0, f] = KeyCost(notes[0], f);

            for (int i = 1; i < count; ++i)
            {
                int[] previousCosts = cost.GetRow(i - 1);
                for (int f = 0; f < FingerCount; ++f)
                {
                    int best = 0;
                    int bestCost = int.MaxValue;
                    for (int g = 0; g < FingerCount; ++g)
                    {
                        int total = previousCosts[g] + PairCost(notes[i - 1], g, notes[i], f);
                        if (total < bestCost)
                        {
                            best = g;
                            bestCost = total;
                        }
                    }
                    cost[i, f] = bestCost + KeyCost(notes[i], f);
                    previous[i, f] = best;
                }
            }

            int[] lastCosts = cost.GetRow(count - 1);
            int finger = Array.IndexOf(lastCosts, lastCosts.Min());
            var fingers = new int[count];
            for (int i = count - 1; i >= 0; --i)
            {
                fingers[i] = finger + 1;
                finger = previous[i, finger];
            }
            return fingers;
        }

        // Fingers are 0 (thumb) to 4 here.
        static int PairCost(int fromNote, int fromFinger, int toNote, int toFinger)
        {
            int interval = toNote - fromNote;
            if (fromFinger == toFinger)
                return interval == 0 ? 0 : SameFingerCost;

            // The cost grows as the interval departs from the natural span between the two fingers.
            return Math.Abs(interval - (FingerPosition[toFinger] - FingerPosition[fromFinger]));
        }

        static int KeyCost(int note, int finger)
        {
            return finger == 0 && IsBlackKey[note % 12] ? ThumbOnBlackKeyCost : 0;
        }
    }
}
