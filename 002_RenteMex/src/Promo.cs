/*
 * Serializable bag of boolean flags, an integer Day, header and text strings and a link, with no
 * behaviour of its own.
 */
using System;
using System.Xml.Serialization;

namespace RenteMex
{
    [Serializable]
    public class Promo
    {
        public bool Start { get; set; }
        public bool Free { get; set; }
        public int Day { get; set; }
        public bool Pay { get; set; }
        public string Header { get; set; }
        public string Text { get; set; }
        public bool Linkon { get; set; }
        public string Link { get; set; }
    }
}
