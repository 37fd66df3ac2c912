/*
 * Holds the state of one run log as a fixed-size structure: a session name, 51 slots of event text
 * with a timestamp string and separate year, month, day, hour, minute and second numbers, and 11
 * slots of striker data. The constructor allocates every array and every string up front with
 * fixed capacities, so nothing here grows or resizes. Code that fills the structure must keep its
 * indexes within 0 to 50 for the event arrays and 0 to 10 for the striker arrays. The event arrays
 * all share one length and the striker arrays share another, so one index can address the matching
 * slot in each.
 */
using Crestron;

using Crestron.Logos.SplusLibrary;

using Crestron.Logos.SplusObjects;

using Crestron.Logos.SplusObjects.DigitalInputInterlock;

using Crestron.Logos.SplusObjects.DigitalOutputInterlock;

using Crestron.Logos.SplusObjects.AnalogInputInterlock;

using Crestron.Logos.SplusObjects.AnalogOutputInterlock;

using Crestron.Logos.SplusObjects.StringInputInterlock;

using Crestron.Logos.SplusObjects.StringOutputInterlock;

using Crestron.Logos.SplusObjects.BufferInputInterlock;

using Crestron.Logos.SplusObjects.UshortInputInterlock;

using Crestron.Logos.SplusObjects.BinaryInputInterlock;

using Crestron.Logos.SplusObjects.BinaryOutputInterlock;

using Crestron.Logos.SplusObjects.AnalogSerialInputInterlock;

using Crestron.Logos.SplusObjects.AnalogSerialOutputInterlock;

using Crestron.Logos.SplusObjects.SignedAnalogInputInterlock;

using Crestron.Logos.SplusObjects.SignedAnalogOutputInterlock;

using Crestron.Logos.SplusObjects.SignedAnalogSerialInputInterlock;

using Crestron.Logos.SplusObjects.SignedAnalogSerialOutputInterlock;



using System.IO.Ports;



namespace UserModule_RUNLOG_V4
{
    /// <summary>
    /// The first attribute argument is -1 on the class and runs 0 through 19 on the fields,
    /// numbering each member in declaration order.
    /// </summary>
    [SplusStructAttribute(-1, true, false)]
    public class RunLogState : SplusStructureBase
    {
    
        [SplusStructAttribute(0, false, false)]
        public CrestronString SESSION_NAME;
        
        [SplusStructAttribute(1, false, false)]
        public CrestronString [] TEXT;
        
        /// <summary>
        /// Starts at 0, and nothing in this class changes it.
        /// </summary>
        [SplusStructAttribute(2, false, false)]
        public ushort Position = 0;
        
        [SplusStructAttribute(3, false, false)]
        public CrestronString [] EVENT_STAMP;
        
        [SplusStructAttribute(4, false, false)]
        public ushort [] _YEAR;
        
        [SplusStructAttribute(5, false, false)]
        public ushort [] _MONTH;
        
        [SplusStructAttribute(6, false, false)]
        public ushort [] _DAY;
        
        [SplusStructAttribute(7, false, false)]
        public ushort [] _HOUR;
        
        [SplusStructAttribute(8, false, false)]
        public ushort [] _MINS;
        
        [SplusStructAttribute(9, false, false)]
        public ushort [] _SECONDS;
        
        /// <summary>
        /// Starts at 0, and nothing in this class changes it.
        /// </summary>
        [SplusStructAttribute(10, false, false)]
        public ushort HASSTRIKERS = 0;
        
        /// <summary>
        /// Holds 11 numbers, one for each striker slot, indexed like the striker string arrays.
        /// </summary>
        [SplusStructAttribute(11, false, false)]
        public ushort [] STRIKERINSCENARIO;
        
        [SplusStructAttribute(12, false, false)]
        public CrestronString [] STRIKERALIVE;
        
        [SplusStructAttribute(13, false, false)]
        public CrestronString [] STRIKERZONEONE;
        
        [SplusStructAttribute(14, false, false)]
        public CrestronString [] STRIKERZONETWO;
        
        [SplusStructAttribute(15, false, false)]
        public CrestronString [] STRIKERZONETHREE;
        
        [SplusStructAttribute(16, false, false)]
        public CrestronString [] STRIKERZONEFOUR;
        
        [SplusStructAttribute(17, false, false)]
        public CrestronString [] STRIKERZONEFIVE;
        
        [SplusStructAttribute(18, false, false)]
        public CrestronString [] STRIKERZONESIX;
        
        [SplusStructAttribute(19, false, false)]
        public CrestronString [] STRIKERNAME;
        
        /// <summary>
        /// The caller and volatility flag go to the base constructor, which supplies Owner. C# runs
        /// the base constructor before this body, so Owner is available to every string allocated
        /// below.
        /// </summary>
        public RunLogState( SplusObject __caller__ , bool bIsStructureVolatile ) : base ( __caller__ , bIsStructureVolatile ) 
        { 
            // The six date and time arrays each hold 51 numbers, indexes 0 through 50, matching
            // TEXT and EVENT_STAMP.
            _YEAR  = new ushort[ 51 ];
            _MONTH  = new ushort[ 51 ];
            _DAY  = new ushort[ 51 ];
            _HOUR  = new ushort[ 51 ];
            _MINS  = new ushort[ 51 ];
            _SECONDS  = new ushort[ 51 ];
            STRIKERINSCENARIO  = new ushort[ 11 ];
            // Holds up to 60 ANSI characters.
            SESSION_NAME  = new CrestronString( CrestronStringEncoding.eEncodingANSI, 60, Owner );
            TEXT  = new CrestronString[ 51 ];
            // Every slot needs its own string object, because a new array holds only null
            // references until this loop fills it.
            for( uint i = 0; i < 51; i++ )
            {
                // Each entry can hold 256 characters, so 51 × 256 = 13,056 characters of event
                // text are reserved at construction.
                TEXT [i] = new CrestronString( CrestronStringEncoding.eEncodingANSI, 256, Owner );
            }
            
            EVENT_STAMP  = new CrestronString[ 51 ];
            for( uint i = 0; i < 51; i++ )
            {
                // Each timestamp string holds up to 32 characters.
                EVENT_STAMP [i] = new CrestronString( CrestronStringEncoding.eEncodingANSI, 32, Owner );
            }
            
            // Eight striker string arrays follow, each with 11 strings of 32 characters: 8 × 11 ×
            // 32 = 2,816 characters in all.
            STRIKERALIVE  = new CrestronString[ 11 ];
            for( uint i = 0; i < 11; i++ )
            {
                STRIKERALIVE [i] = new CrestronString( CrestronStringEncoding.eEncodingANSI, 32, Owner );
            }
            // The six zone arrays repeat one pattern, and each index refers to the same striker
            // slot across all of them.
            STRIKERZONEONE  = new CrestronString[ 11 ];
            for( uint i = 0; i < 11; i++ )
            {
                STRIKERZONEONE [i] = new CrestronString( CrestronStringEncoding.eEncodingANSI, 32, Owner );
            }
            STRIKERZONETWO  = new CrestronString[ 11 ];
            for( uint i = 0; i < 11; i++ )
            {
                STRIKERZONETWO [i] = new CrestronString( CrestronStringEncoding.eEncodingANSI, 32, Owner );
            }
            STRIKERZONETHREE  = new CrestronString[ 11 ];
            for( uint i = 0; i < 11; i++ )
            {
                STRIKERZONETHREE [i] = new CrestronString( CrestronStringEncoding.eEncodingANSI, 32, Owner );
            }
            STRIKERZONEFOUR  = new CrestronString[ 11 ];
            for( uint i = 0; i < 11; i++ )
            {
                STRIKERZONEFOUR [i] = new CrestronString( CrestronStringEncoding.eEncodingANSI, 32, Owner );
            }
            STRIKERZONEFIVE  = new CrestronString[ 11 ];
            for( uint i = 0; i < 11; i++ )
            {
                STRIKERZONEFIVE [i] = new CrestronString( CrestronStringEncoding.eEncodingANSI, 32, Owner );
            }
            STRIKERZONESIX  = new CrestronString[ 11 ];
            for( uint i = 0; i < 11; i++ )
            {
                STRIKERZONESIX [i] = new CrestronString( CrestronStringEncoding.eEncodingANSI, 32, Owner );
            }
            // The last array allocated; once this loop ends, no field of the structure is left
            // null.
            STRIKERNAME  = new CrestronString[ 11 ];
            for( uint i = 0; i < 11; i++ )
            {
                STRIKERNAME [i] = new CrestronString( CrestronStringEncoding.eEncodingANSI, 32, Owner );
            }
            
        }
        
    }
     }
