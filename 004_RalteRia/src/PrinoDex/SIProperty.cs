using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Drawing.Imaging;

using RalteRia;


namespace PrinoDex
{
    public class SIProperty
    {
        /// <summary>
        /// The codes start at zero and are stored as raw values with no checking.
        /// </summary>
        public ushort propertyID = 0;
        public ushort containerType = 0;
        public ushort itemType = 0;
        public ushort access = 0;
        /// <summary>
        /// one single value of a property
        /// </summary>
        public SISingle single;
        /// <summary>
        /// all the possible values of a property
        /// </summary>
        public SIRange range;
        /// <summary>
        /// List of possible and default values for a block of property for the scanners
        /// </summary>
        public SIList list;
        public SIArray array;

        /// <summary>
        /// Creates all four holders whatever the container type, so none is null after
        /// construction, though these public fields can still be reassigned.
        /// </summary>
        public SIProperty()
        {
            single = new SISingle();
            range = new SIRange();
            list = new SIList();
            array = new SIArray();
        }

    }
}
