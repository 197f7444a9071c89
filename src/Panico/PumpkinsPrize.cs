/*
 * Holds one pumpkin equation as three strings: first digit, operator symbol and second digit.
 */
using UnityEngine;

namespace Panico {
    public class PumpkinsPrize {
        public string v1 { get; set; }
        public string v2 { get; set; }
        public string v3 { get; set; }
    }
}
