/*
 * Serializable plain record holding an LED's ID, type, name and mask name as public fields.
 */
using System;

namespace GarriVel.GalraLix.ModelResources
{
    [Serializable]
    public class IndependentLed
    {
        public int LedID;
        public IndepedentLedType Type;
        public string LedName;
        public string MaskName;
    }
}
