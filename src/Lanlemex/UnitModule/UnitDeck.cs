/*
 * Supplies random nature kinds and piece counts from refillable shuffled bags rather than
 * independent rolls. A single `Deck` is created lazily by `getDeck` and shared statically.
 * `resetDeck` drops it so the next `getDeck` starts with empty bags. Each bag is topped up only
 * when drawing runs past its end.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Lanlemex.UnitModule {
public class UnitDeck : MonoBehaviour {

    static UnitDeck.Deck deck;
    public static void resetDeck () {
        deck = null;
    }
    public static UnitDeck.Deck getDeck () {
        if (deck == null) {
            deck = new UnitDeck.Deck ();
        }
        return deck;
    }

    public class Deck {

        public List<NatureType> natureList = new List<NatureType> ();
        public List<int> countList = new List<int> ();

        /// <summary>
        /// Scans the bag from the front and takes kinds not yet drawn in this call, removing each
        /// from the bag. `i--` keeps the scan at the same index after a removal, so `i` advances
        /// only past skipped duplicates. The 100 bound therefore limits how many skips happen, and
        /// fewer than `count` kinds can come back. Reaching the end of the bag appends a fresh
        /// batch, so skipped kinds stay queued for later calls.
        /// </summary>
        public List<NatureType> drawNature (int count) {
            List<NatureType> tmpNatureList = new List<NatureType> ();
            for (int i = 0; i < 100; i++) {
                if (i >= natureList.Count) {
                    createAddNatureList ();
                }

                NatureType _n = natureList[i];
                if (tmpNatureList.Exists(a => a == _n)) {
                    continue;
                }

                tmpNatureList.Add (_n);
                natureList.RemoveAt (i);
                i--;
                if (tmpNatureList.Count >= count) {
                    break;
                }
            }
            return tmpNatureList;
        }

        /// <summary>
        /// The bag is refilled only when empty, so every 100 draws after a refill yield exactly 10
        /// ones, 30 twos and 60 threes.
        /// </summary>
        public int drawCount () {
            if (countList.Count == 0) {
                createAddCountList ();
            }
            return countList.GetAndRemove (0);
        }

        private void createAddNatureList () {
            List<NatureType> tmpNatureList = new List<NatureType> ();
            List<NatureType> natureTypeList = UnitLogic.getNatureTypeList ();
            // Appends 52 entries that cycle through the kinds, shuffled like the count bag; with 4
            // kinds that is 13 of each.
            for (int k = 0; k < 52; k++) {
                NatureType n = natureTypeList[k % natureTypeList.Count];
                tmpNatureList.Add (n);
            }
            tmpNatureList.Shuffle ();

            foreach (NatureType natureType in tmpNatureList) {
                natureList.Add (natureType);
            }
        }
    
        private void createAddCountList () {
            List<int> tmpCountList = new List<int> ();

            for (int j = 0; j < 10; j++) {
                tmpCountList.Add (1);
            }
            for (int j = 0; j < 30; j++) {
                tmpCountList.Add (2);
            }
            for (int j = 0; j < 60; j++) {
                tmpCountList.Add (3);
            }
            tmpCountList.Shuffle ();
            foreach (int result in tmpCountList) {
                countList.Add (result);
            }
        }

    }

}

}
