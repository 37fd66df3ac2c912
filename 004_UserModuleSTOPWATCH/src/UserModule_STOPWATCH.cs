/*
 * Implements a minutes:seconds stopwatch that is driven by four digital push inputs and reports
 * through one string output. START and RESTART set the shared RUN flag and then enter RUNLOOP on
 * the handler's thread. PAUSE and STOP clear RUN, so the loop exits at its next condition check.
 * STOP also zeroes the elapsed-second count, which RESTART likewise clears before it resumes.
 * RUNLOOP counts a second each time the controller clock's seconds value changes and writes the
 * formatted time to TIMER_OUT on every pass. LogosSplusInitialize must run first, because it
 * creates the signals and wires up the handlers.
 */
using System;
using Crestron.Logos.SplusLibrary;
using Crestron.Logos.SplusObjects;
using Crestron.SimplSharp;
using Crestron.SimplSharpPro;
using Crestron.SimplSharp.CrestronIO;
using Amib.Threading.Internal;

namespace UserModule_STOPWATCH
{
    public class UserModuleClass_STOPWATCH : SplusObject
    {
        
        #pragma warning disable 414, 219
        static CCriticalSection g_criticalSection = new CCriticalSection();
        
        
        
        Crestron.Logos.SplusObjects.DigitalInput START;
        Crestron.Logos.SplusObjects.DigitalInput PAUSE;
        Crestron.Logos.SplusObjects.DigitalInput STOP;
        Crestron.Logos.SplusObjects.DigitalInput RESTART;
        Crestron.Logos.SplusObjects.StringOutput TIMER_OUT;
        /// <summary>
        /// Sub-second counter that grows by 5 on each loop pass and is reset to 0 whenever a new
        /// second is counted; it fills the third field of the output.
        /// </summary>
        ushort TICKER_V = 0;
        /// <summary>
        /// Elapsed whole seconds; because it is a ushort, it wraps to 0 after 65535.
        /// </summary>
        ushort TIMER_V = 0;
        ushort TIMER_S_V = 0;
        ushort TIMER_M_V = 0;
        /// <summary>
        /// The last seconds value read from the clock; a differing reading marks the start of a new
        /// second.
        /// </summary>
        ushort G_IOLDSECS = 0;
        /// <summary>
        /// Shared run flag: 1 keeps RUNLOOP looping, and 0 makes it exit after the current pass.
        /// </summary>
        ushort RUN = 0;
        CrestronString TEMPSTRING;
        SplusNVRAM _SplusNVRAM;
        
        /// <summary>
        /// Polls until RUN is cleared, so it occupies the calling handler's thread for as long as
        /// the stopwatch runs.
        /// </summary>
        private void RUNLOOP (  SplusExecutionContext __context__ ) 
            { 
            
            __context__.SourceCodeLine = 133;
            while ( Functions.TestForTrue  ( ( RUN)  ) ) 
                { 
                __context__.SourceCodeLine = 135;
                TICKER_V = (ushort) ( (TICKER_V + 5) ) ; 
                __context__.SourceCodeLine = 139;
                // Fires only when the clock's seconds field changes, so elapsed time follows the
                // wall clock rather than the number of loop passes; storing the new value first
                // limits this branch to once per change.
                if ( Functions.TestForTrue  ( ( Functions.BoolToInt ( Functions.GetSecondsNum() != G_IOLDSECS ))  ) ) 
                    { 
                    __context__.SourceCodeLine = 143;
                    G_IOLDSECS = (ushort) ( Functions.GetSecondsNum() ) ; 
                    __context__.SourceCodeLine = 145;
                    // Splits TIMER_V into minutes and seconds before it is incremented; for
                    // example, 125 gives 2 minutes and 5 seconds.
                    if ( Functions.TestForTrue  ( ( Functions.BoolToInt ( TIMER_V >= 60 ))  ) ) 
                        { 
                        __context__.SourceCodeLine = 147;
                        TIMER_M_V = (ushort) ( (TIMER_V / 60) ) ; 
                        __context__.SourceCodeLine = 148;
                        TIMER_S_V = (ushort) ( (TIMER_V - (TIMER_M_V * 60)) ) ; 
                        } 
                    
                    else 
                        { 
                        // Below one minute, the minutes are 0 and the seconds equal TIMER_V.
                        __context__.SourceCodeLine = 152;
                        TIMER_M_V = (ushort) ( 0 ) ; 
                        __context__.SourceCodeLine = 153;
                        TIMER_S_V = (ushort) ( (TIMER_V - (TIMER_M_V * 60)) ) ; 
                        } 
                    
                    __context__.SourceCodeLine = 157;
                    TIMER_V = (ushort) ( (TIMER_V + 1) ) ; 
                    __context__.SourceCodeLine = 158;
                    TICKER_V = (ushort) ( 0 ) ; 
                    __context__.SourceCodeLine = 162;
                    // Formats minutes as they are, then seconds and ticker padded to two digits;
                    // for example, 2, 5 and 0 become "2:05:00".
                    MakeString ( TIMER_OUT , "{0}:{1:d2}:{2:d2}", Functions.ItoA( (int)( TIMER_M_V ) ), (short)TIMER_S_V, (short)TICKER_V) ; 
                    } 
                
                __context__.SourceCodeLine = 165;
                // Republished on every pass so the ticker field advances between whole seconds.
                MakeString ( TIMER_OUT , "{0}:{1:d2}:{2:d2}", Functions.ItoA( (int)( TIMER_M_V ) ), (short)TIMER_S_V, (short)TICKER_V) ; 
                __context__.SourceCodeLine = 169;
                // Pauses between passes, which sets how often the ticker and the output change.
                Functions.Delay (  (int) ( 5 ) ) ; 
                __context__.SourceCodeLine = 133;
                } 
            
            
            }
            
        object START_OnPush_0 ( Object __EventInfo__ )
        
            { 
            SignalEventArgs __SignalEventArg__ = (SignalEventArgs)__EventInfo__;
            try
            {
                SplusExecutionContext __context__ = SplusThreadStartCode(__SignalEventArg__);
                
                __context__.SourceCodeLine = 184;
                RUN = (ushort) ( 1 ) ; 
                __context__.SourceCodeLine = 185;
                // RUNLOOP returns only after RUN is cleared, so this handler stays active for as
                // long as the stopwatch runs.
                RUNLOOP (  __context__  ) ; 
                
            }
            catch(Exception e) { ObjectCatchHandler(e); }
            finally { ObjectFinallyHandler(__SignalEventArg__); }
            return this;
            
        }
        
    object RESTART_OnPush_1 ( Object __EventInfo__ )
    
        { 
        SignalEventArgs __SignalEventArg__ = (SignalEventArgs)__EventInfo__;
        try
        {
            SplusExecutionContext __context__ = SplusThreadStartCode(__SignalEventArg__);
            
            __context__.SourceCodeLine = 193;
            RUN = (ushort) ( 1 ) ; 
            __context__.SourceCodeLine = 194;
            // Zeroing the count before looping makes the display start again from 0:00.
            TIMER_V = (ushort) ( 0 ) ; 
            __context__.SourceCodeLine = 195;
            RUNLOOP (  __context__  ) ; 
            
        }
        catch(Exception e) { ObjectCatchHandler(e); }
        finally { ObjectFinallyHandler(__SignalEventArg__); }
        return this;
        
    }
    
object STOP_OnPush_2 ( Object __EventInfo__ )

    { 
    SignalEventArgs __SignalEventArg__ = (SignalEventArgs)__EventInfo__;
    try
    {
        SplusExecutionContext __context__ = SplusThreadStartCode(__SignalEventArg__);
        
        __context__.SourceCodeLine = 205;
        // Clearing RUN ends RUNLOOP at its next check; TIMER_OUT keeps the last string it was
        // given.
        RUN = (ushort) ( 0 ) ; 
        __context__.SourceCodeLine = 206;
        TIMER_V = (ushort) ( 0 ) ; 
        
    }
    catch(Exception e) { ObjectCatchHandler(e); }
    finally { ObjectFinallyHandler(__SignalEventArg__); }
    return this;
    
}

object PAUSE_OnPush_3 ( Object __EventInfo__ )

    { 
    SignalEventArgs __SignalEventArg__ = (SignalEventArgs)__EventInfo__;
    try
    {
        SplusExecutionContext __context__ = SplusThreadStartCode(__SignalEventArg__);
        
        __context__.SourceCodeLine = 212;
        // Leaves TIMER_V and TICKER_V unchanged, so a later START continues from the paused count.
        RUN = (ushort) ( 0 ) ; 
        
    }
    catch(Exception e) { ObjectCatchHandler(e); }
    finally { ObjectFinallyHandler(__SignalEventArg__); }
    return this;
    
}

/// <summary>
/// Creates each signal and registers it under its index constant so the runtime can look it up,
/// then attaches one push handler per input; the handlers are attached only after every signal
/// exists.
/// </summary>
public override void LogosSplusInitialize()
{
    _SplusNVRAM = new SplusNVRAM( this );
    
    TEMPSTRING  = new CrestronString( CrestronStringEncoding.eEncodingASCII, 50, this );
    
    START = new Crestron.Logos.SplusObjects.DigitalInput( START__DigitalInput__, this );
    m_DigitalInputList.Add( START__DigitalInput__, START );
    
    PAUSE = new Crestron.Logos.SplusObjects.DigitalInput( PAUSE__DigitalInput__, this );
    m_DigitalInputList.Add( PAUSE__DigitalInput__, PAUSE );
    
    STOP = new Crestron.Logos.SplusObjects.DigitalInput( STOP__DigitalInput__, this );
    m_DigitalInputList.Add( STOP__DigitalInput__, STOP );
    
    RESTART = new Crestron.Logos.SplusObjects.DigitalInput( RESTART__DigitalInput__, this );
    m_DigitalInputList.Add( RESTART__DigitalInput__, RESTART );
    
    TIMER_OUT = new Crestron.Logos.SplusObjects.StringOutput( TIMER_OUT__AnalogSerialOutput__, this );
    m_StringOutputList.Add( TIMER_OUT__AnalogSerialOutput__, TIMER_OUT );
    
    
    START.OnDigitalPush.Add( new Crestron.Logos.SplusObjects.InputChangeHandlerWrapper( START_OnPush_0, false ) );
    RESTART.OnDigitalPush.Add( new Crestron.Logos.SplusObjects.InputChangeHandlerWrapper( RESTART_OnPush_1, false ) );
    STOP.OnDigitalPush.Add( new Crestron.Logos.SplusObjects.InputChangeHandlerWrapper( STOP_OnPush_2, false ) );
    PAUSE.OnDigitalPush.Add( new Crestron.Logos.SplusObjects.InputChangeHandlerWrapper( PAUSE_OnPush_3, false ) );
    
    _SplusNVRAM.PopulateCustomAttributeList( true );
    
    NVRAM = _SplusNVRAM;
    
}

public override void LogosSimplSharpInitialize()
{
    
    
}

public UserModuleClass_STOPWATCH ( string InstanceName, string ReferenceID, Crestron.Logos.SplusObjects.CrestronStringEncoding nEncodingType ) : base( InstanceName, ReferenceID, nEncodingType ) {}


/// <summary>
/// Signal indexes follow declaration order; inputs and the string output are numbered separately,
/// so both start at 0.
/// </summary>
const uint START__DigitalInput__ = 0;
const uint PAUSE__DigitalInput__ = 1;
const uint STOP__DigitalInput__ = 2;
const uint RESTART__DigitalInput__ = 3;
const uint TIMER_OUT__AnalogSerialOutput__ = 0;

/// <summary>
/// Returns 1 for null and 0 otherwise, matching the integer truth values used elsewhere in the
/// module.
/// </summary>
public int IsNull( object obj )
{
    return (obj == null) ? 1 : 0;
}

[SplusStructAttribute(-1, true, false)]
public class SplusNVRAM : SplusStructureBase
{

    public SplusNVRAM( SplusObject __caller__ ) : base( __caller__ ) {}
    
    
};

/// <summary>
/// Wraps CEvent so that each bool result is returned as 1 or 0.
/// </summary>
public class __CEvent__ : CEvent
{
    public __CEvent__() : base() {}
    public new void Close() { base.Close(); }
    public new int Reset() { return (base.Reset() == true) ? 1 : 0; }
    public new int Set() { return (base.Set() == true) ? 1 : 0; }
    public new int Wait( int timeOutInMs ) { return (base.Wait( timeOutInMs ) == true) ? 1 : 0; }    
}

/// <summary>
/// Applies the same bool-to-int wrapping to CMutex.
/// </summary>
public class __CMutex__ : CMutex
{
    public __CMutex__() : base() {}
    public new void Close() { base.Close(); }
    public new void ReleaseMutex() { base.ReleaseMutex(); }
    public new int WaitForMutex() { return (base.WaitForMutex() == true) ? 1 : 0; }
}
}
}
