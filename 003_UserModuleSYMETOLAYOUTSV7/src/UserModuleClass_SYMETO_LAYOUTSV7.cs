/*
 * Connects a control program's signals to the LayoutController layout catalogue. Inputs pick,
 * preview and refresh layouts, and string outputs publish the chosen layout's title, image paths
 * and lists, all read from LayoutController's static members. Choosing a layout takes two steps: a
 * change on NEWTHEMESELECTED stores the index in NEWTHEME_V and publishes its preview, then a
 * later push on SELECTNEWLAYOUT applies that index through CHANGETHEME and rebuilds all six zone
 * images through UPDATEIMAGE. BASEHTMLROOT is shared scratch that both helpers reload from the
 * current layout before they build paths. FunctionMain needs MYCONTROLLER to exist; it loads the
 * layouts, applies layout 1, publishes the lists, and only then subscribes to the controller's
 * update event, whose handler republishes them.
 */
using System;
using System.Linq;
using Crestron.SimplSharp;                          				// For Basic SIMPL# Classes
using Crestron.SimplSharpPro;                       				// For Basic SIMPL#Pro classes                                         // For Device Specific Functions
using Crestron.SimplSharpPro.Diagnostics;		    				// For System Monitor Access
using Crestron.SimplSharp.Reflection;
using Crestron.Logos.SplusLibrary;
using Crestron.Logos.SplusObjects;
using Layout_Controller;


namespace UserModule_SYMETO_LAYOUTSV7
{
    /// <summary>
    /// Holds the module's signals and the state shared between its event handlers. Every handler
    /// works on the static LayoutController data, so outputs always reflect whichever layout was
    /// set last.
    /// </summary>
    public class UserModuleClass_SYMETO_LAYOUTSV7 : SplusObject
    {
        /// <summary>
        /// Static, so one lock is shared by every instance of this module class. Here it only
        /// guards the event subscription in FunctionMain.
        /// </summary>
        static CCriticalSection g_criticalSection = new CCriticalSection();
        
        /// <summary>
        /// Signal numbers are counted separately for each signal kind. The six ZONEACTIVE inputs
        /// take digital numbers 2 through 7, after the two single inputs.
        /// </summary>
        const uint SELECTNEWLAYOUT__DigitalInput__ = 0;
        const uint UPDATELAYOUTS__DigitalInput__ = 1;
        const uint ZONEACTIVE__DigitalInput__ = 2;
        
        const uint NEWTHEMESELECTED__AnalogSerialInput__ = 0;
        
        const uint LAYOUTSUPDATED__DigitalOutput__ = 0;
        /// <summary>
        /// String outputs are numbered 0 to 9, and the six IPAD_IMAGEOUT outputs take 10 through
        /// 15.
        /// </summary>
        const uint LAYOUTNAME__AnalogSerialOutput__ = 0;
        const uint SIMSTRIKEXSIG__AnalogSerialOutput__ = 1;
        const uint LAYOUTSXSIG__AnalogSerialOutput__ = 2;
        const uint RAWJSON__AnalogSerialOutput__ = 3;
        const uint BRIEFINGIMAGE__AnalogSerialOutput__ = 4;
        const uint FULLSCREENIMAGE__AnalogSerialOutput__ = 5;
        const uint SMALLIMAGE__AnalogSerialOutput__ = 6;
        const uint PREVIEWIMAGE__AnalogSerialOutput__ = 7;
        const uint PREVIEWNAME__AnalogSerialOutput__ = 8;
        const uint SIMWALLNAME__AnalogSerialOutput__ = 9;
        const uint IPAD_IMAGEOUT__AnalogSerialOutput__ = 10;
        
        DigitalInput SELECTNEWLAYOUT;
        DigitalInput UPDATELAYOUTS;
        /// <summary>
        /// One-based array of six inputs. Slot n is read by UPDATEIMAGE(n), and its image goes to
        /// IPAD_IMAGEOUT slot n.
        /// </summary>
        InOutArray<DigitalInput> ZONEACTIVE;
        AnalogInput NEWTHEMESELECTED;
        DigitalOutput LAYOUTSUPDATED;
        StringOutput LAYOUTNAME;
        StringOutput SIMSTRIKEXSIG;
        StringOutput LAYOUTSXSIG;
        StringOutput RAWJSON;
        StringOutput BRIEFINGIMAGE;
        StringOutput FULLSCREENIMAGE;
        StringOutput SMALLIMAGE;
        StringOutput PREVIEWIMAGE;
        StringOutput PREVIEWNAME;
        StringOutput SIMWALLNAME;
        InOutArray<StringOutput> IPAD_IMAGEOUT;
        
        /// <summary>
        /// Layout index chosen but not yet applied. It stays 0 until NEWTHEMESELECTED first
        /// changes, so a SELECTNEWLAYOUT push before that passes 0 to setLayout.
        /// </summary>
        ushort NEWTHEME_V = 0;
        /// <summary>
        /// Shared by UPDATEIMAGE and CHANGETHEME. Each reloads it from the current layout's
        /// htmlroot before use, so neither depends on what the other left in it. It is created with
        /// a 100-character ASCII capacity.
        /// </summary>
        CrestronString BASEHTMLROOT;
        
        /// <summary>
        /// Instance created in LogosSimplSharpInitialize. It is used for init and for the event
        /// subscription, while the layout data itself is read through LayoutController's static
        /// members.
        /// </summary>
        LayoutController MYCONTROLLER;
        
        SplusNVRAM _SplusNVRAM;
        
        /// <summary>
        /// Sets zone INDEX's image path from that zone's active state. INDEX must be 1 to 6,
        /// because both arrays are one-based with six slots.
        /// </summary>
        private void UPDATEIMAGE (SplusExecutionContext __context__, ushort INDEX ) 
            { 
            
            __context__.SourceCodeLine = 91;
            // Reloaded on every call, so the path follows whatever layout setLayout made current,
            // even when this runs from a zone change without a theme change.
            BASEHTMLROOT  .UpdateValue ( Layout_Controller . LayoutController . currentLayout . htmlroot  ) ; 
            __context__.SourceCodeLine = 94;
            // The input's current value is read here rather than taken from the event, so push and
            // release can share this one routine.
            if ( Functions.TestForTrue  ( ( Functions.BoolToInt ( ZONEACTIVE [ INDEX ]  .Value == 1 ))  ) ) 
                {
                __context__.SourceCodeLine = 96;
                // With htmlroot R and INDEX 3, an active zone gets R/Small/3.png; the else branch
                // gives R/Small/3-inactive.png. The {1:d} formats the index as a plain decimal
                // integer.
                MakeString ( IPAD_IMAGEOUT [ INDEX ] , "{0}/Small/{1:d}.png", BASEHTMLROOT , (short)( INDEX )) ; 
                }
            
            else 
                { 
                __context__.SourceCodeLine = 99;
                MakeString ( IPAD_IMAGEOUT [ INDEX ] , "{0}/Small/{1:d}-inactive.png", BASEHTMLROOT , (short)( INDEX )) ; 
                }
            
            
            
            }
            
        /// <summary>
        /// Makes layout INDEX current and publishes its title and three whole-layout image paths.
        /// It does not touch the six zone outputs, so callers that need them refreshed must call
        /// UPDATEIMAGE afterwards.
        /// </summary>
        private void CHANGETHEME (  SplusExecutionContext __context__, ushort INDEX ) 
            { 
            
            __context__.SourceCodeLine = 106;
            // Must come first, because the title and htmlroot below are read from currentLayout,
            // which this call changes.
            Layout_Controller . LayoutController . setLayout ( (int) ( INDEX ) ) ; 
            
            __context__.SourceCodeLine = 109;
            LAYOUTNAME  .UpdateValue ( Layout_Controller . LayoutController . currentLayout . Title  ) ; 
            
            
            // update the file paths
            __context__.SourceCodeLine = 111;
            BASEHTMLROOT  .UpdateValue ( Layout_Controller . LayoutController . currentLayout . htmlroot  ) ; 
            // briefing image
            __context__.SourceCodeLine = 113;
            MakeString ( BRIEFINGIMAGE , "{0}/briefing_layout.png", BASEHTMLROOT ) ; 
            // fullscreen mode
            __context__.SourceCodeLine = 115;
            MakeString ( FULLSCREENIMAGE , "{0}/full_layout.png", BASEHTMLROOT ) ; 
            // this is all the small image
            __context__.SourceCodeLine = 117;
            MakeString ( SMALLIMAGE , "{0}/preview_layout.png", BASEHTMLROOT ) ; 
            
            
            }
            
        /// <summary>
        /// Applies the layout stored in NEWTHEME_V, then rebuilds zones 1 to 6 so their images
        /// point at the new layout's root.
        /// </summary>
        object SELECTNEWLAYOUT_OnPush_0 ( Object __EventInfo__ )
        
            { 
            Crestron.Logos.SplusObjects.SignalEventArgs __SignalEventArg__ = (Crestron.Logos.SplusObjects.SignalEventArgs)__EventInfo__;
            try
            {
                SplusExecutionContext __context__ = SplusThreadStartCode(__SignalEventArg__);
                __context__.SourceCodeLine = 151;
                // Uses the stored index, not the analog input's value at push time. Whatever was
                // last previewed is what gets applied.
                CHANGETHEME (  __context__ , (ushort)( NEWTHEME_V )) ; 
                
                    {
                    __context__.SourceCodeLine = 153;
                    // The six calls must follow CHANGETHEME, since each reloads htmlroot from the
                    // layout it just set.
                    UPDATEIMAGE (  __context__ , (ushort)( 1 )) ; 
                    __context__.SourceCodeLine = 154;
                    UPDATEIMAGE (  __context__ , (ushort)( 2 )) ; 
                    __context__.SourceCodeLine = 155;
                    UPDATEIMAGE (  __context__ , (ushort)( 3 )) ; 
                    __context__.SourceCodeLine = 156;
                    UPDATEIMAGE (  __context__ , (ushort)( 4 )) ; 
                    __context__.SourceCodeLine = 157;
                    UPDATEIMAGE (  __context__ , (ushort)( 5 )) ; 
                    __context__.SourceCodeLine = 158;
                    UPDATEIMAGE (  __context__ , (ushort)( 6 )) ; 
                    
                    }
                
                
            }
            catch(Exception e) { ObjectCatchHandler(e); }
            finally { ObjectFinallyHandler(__SignalEventArg__); }
            // Exceptions are passed to ObjectCatchHandler and not rethrown, and
            // ObjectFinallyHandler runs on every path.
            return this;
            
        }
        
    /// <summary>
    /// Push and release on any of the six zone inputs both lead to UPDATEIMAGE for that one zone,
    /// and the path is chosen from the input's current value.
    /// </summary>
    object ZONEACTIVE_OnPush_1 ( Object __EventInfo__ )
        
        { 
        Crestron.Logos.SplusObjects.SignalEventArgs __SignalEventArg__ = (Crestron.Logos.SplusObjects.SignalEventArgs)__EventInfo__;
        try
        {
            SplusExecutionContext __context__ = SplusThreadStartCode(__SignalEventArg__);
            __context__.SourceCodeLine = 165;
            // GetLastModifiedArrayIndex gives the one-based slot that fired, matching the 1 to 6
            // range UPDATEIMAGE expects.
            UPDATEIMAGE (  __context__ , (ushort)( Functions.GetLastModifiedArrayIndex( __SignalEventArg__ ) )) ; 
            
        }
        catch(Exception e) { ObjectCatchHandler(e); }
        finally { ObjectFinallyHandler(__SignalEventArg__); }
        return this;
        
        }
        
    /// <summary>
    /// Same work as the push handler, so a zone going inactive switches its output to the -inactive
    /// image.
    /// </summary>
    object ZONEACTIVE_OnRelease_2 ( Object __EventInfo__ )
        
        { 
        Crestron.Logos.SplusObjects.SignalEventArgs __SignalEventArg__ = (Crestron.Logos.SplusObjects.SignalEventArgs)__EventInfo__;
        try
        {
            SplusExecutionContext __context__ = SplusThreadStartCode(__SignalEventArg__);
            __context__.SourceCodeLine = 169;
            UPDATEIMAGE (  __context__ , (ushort)( Functions.GetLastModifiedArrayIndex( __SignalEventArg__ ) )) ; 
            
        }
        catch(Exception e) { ObjectCatchHandler(e); }
        finally { ObjectFinallyHandler(__SignalEventArg__); }
        return this;
        
        }
        
    /// <summary>
    /// Reloads the layout catalogue on demand and republishes the wall name and layout list. The
    /// current layout and image outputs are left unchanged.
    /// </summary>
    object UPDATELAYOUTS_OnPush_3 ( Object __EventInfo__ )
        
        { 
        Crestron.Logos.SplusObjects.SignalEventArgs __SignalEventArg__ = (Crestron.Logos.SplusObjects.SignalEventArgs)__EventInfo__;
        try
        {
            SplusExecutionContext __context__ = SplusThreadStartCode(__SignalEventArg__);
            
            __context__.SourceCodeLine = 174;
            // Must run before the two reads below, which publish the data it loads.
            Layout_Controller . LayoutController . UpdateLayouts ( ) ; 
            
            
            __context__.SourceCodeLine = 176;
            SIMWALLNAME  .UpdateValue ( Layout_Controller . LayoutController . simwallName  ) ; 
            // the layouts are avalible after the func call completes in NET so lets send the data back to the sig data
            
            __context__.SourceCodeLine = 178;
            LAYOUTSXSIG  .UpdateValue ( Layout_Controller . LayoutController . Layout_names_XSIG  ) ; 
            
            
            
        }
        catch(Exception e) { ObjectCatchHandler(e); }
        finally { ObjectFinallyHandler(__SignalEventArg__); }
        return this;
        
        }
        
    /// <summary>
    /// Publishes a preview of the selected index without changing the current layout. Applying it
    /// waits for SELECTNEWLAYOUT.
    /// </summary>
    object NEWTHEMESELECTED_OnChange_4 ( Object __EventInfo__ )
        
        { 
        Crestron.Logos.SplusObjects.SignalEventArgs __SignalEventArg__ = (Crestron.Logos.SplusObjects.SignalEventArgs)__EventInfo__;
        try
        {
            SplusExecutionContext __context__ = SplusThreadStartCode(__SignalEventArg__);
            // keep track of the new theme and its previews
            
            __context__.SourceCodeLine = 187;
            // The stored copy uses the unsigned value, while the two preview lookups pass the
            // signed value of the same input.
            NEWTHEME_V = (ushort) ( NEWTHEMESELECTED  .UshortValue ) ; 
            __context__.SourceCodeLine = 188;
            PREVIEWIMAGE  .UpdateValue ( Layout_Controller . LayoutController . getPreview ( (int)( NEWTHEMESELECTED  .IntValue ) )  ) ; 
            __context__.SourceCodeLine = 189;
            PREVIEWNAME  .UpdateValue ( Layout_Controller . LayoutController . getPreviewName ( (int)( NEWTHEMESELECTED  .IntValue ) )  ) ; 
            
            
        }
        catch(Exception e) { ObjectCatchHandler(e); }
        finally { ObjectFinallyHandler(__SignalEventArg__); }
        return this;
        
        }
        
    /// <summary>
    /// Attached to MYCONTROLLER's eventsupdated in FunctionMain. It runs on the SIMPL# delegate
    /// thread, so it starts with its own execution context rather than a signal's.
    /// </summary>
    public void EVENTSUPDATEDHANDLER (  Object __sender__, EventArgs ARGS )
        { 
            LayoutController  sender = (LayoutController )__sender__;
            try
            {
                SplusExecutionContext __context__ = SplusSimplSharpDelegateThreadStartCode();
        __context__.SourceCodeLine = 197;
        // The pulse and the print happen for every raise of the event, before the sender is
        // checked.
        Functions.Pulse ( 10, LAYOUTSUPDATED ) ; 
        __context__.SourceCodeLine = 198;
        Print( "Event Handler Called") ; 
        __context__.SourceCodeLine = 199;
        // Only the module's own controller instance triggers the republish. The four values are
        // still read from LayoutController's static members, not from the sender.
        if ( Functions.TestForTrue  ( ( Functions.BoolToInt ( (object)sender == (object)MYCONTROLLER ))  ) ) 
            {
            __context__.SourceCodeLine = 201;
            SIMWALLNAME  .UpdateValue ( Layout_Controller . LayoutController . simwallName  ) ; 
            __context__.SourceCodeLine = 203;
            LAYOUTSXSIG  .UpdateValue ( Layout_Controller . LayoutController . Layout_names_XSIG  ) ; 
            __context__.SourceCodeLine = 205;
            // Session striker data is published only here, so these two outputs stay empty until
            // the controller raises its event.
            SIMSTRIKEXSIG  .UpdateValue ( Layout_Controller . LayoutController . SessionStrikers_XSIG  ) ; 
            __context__.SourceCodeLine = 207;
            RAWJSON  .UpdateValue ( Layout_Controller . LayoutController . SessionStrikers_ContentRaw  ) ; 
            }
        
        
            
        
            }
            finally
            {
                // No catch block here: an exception propagates to the code that raised the event
                // after this cleanup runs.
                ObjectFinallyHandler();
                }
            
        }
    
    /// <summary>
    /// Startup sequence. MYCONTROLLER must already be created, and the signals wired in
    /// LogosSplusInitialize, before these calls run.
    /// </summary>
    public override object FunctionMain (  object __obj__ ) 
        { 
            try
            {
                SplusExecutionContext __context__ = SplusFunctionMainStartCode();
                __context__.SourceCodeLine = 225;
                // Blocks until signal initialization has finished, so the outputs written below
                // have settled inputs to go with.
                WaitForInitializationComplete ( ) ; 
                // do this so we cna pull the initial layouts from the NET project
                
                __context__.SourceCodeLine = 228;
                MYCONTROLLER . init ( ) ; 
                
                
                __context__.SourceCodeLine = 231;
                Layout_Controller . LayoutController . UpdateLayouts ( ) ; 
                
                
                __context__.SourceCodeLine = 233;
                // Layout 1 becomes current at startup, but the six zone image outputs are not
                // built here. They are first set by a zone change or a SELECTNEWLAYOUT push.
                CHANGETHEME ( __context__ , (ushort)( 1 )) ; 
                // set the simwall name
                
                
                __context__.SourceCodeLine = 235;
                SIMWALLNAME  .UpdateValue ( Layout_Controller . LayoutController . simwallName  ) ; 
                // the layouts are avalible after the func call completes in NET so lets send the data back to the sig data
                
                __context__.SourceCodeLine = 238;
                LAYOUTSXSIG  .UpdateValue ( Layout_Controller . LayoutController . Layout_names_XSIG  ) ; 
                
                
                __context__.SourceCodeLine = 241;
                // The handler is attached after the initial publish, so updates raised during init
                // or UpdateLayouts above are not handled here; the manual publish covers them.
                g_criticalSection.Enter();
                try { MYCONTROLLER . eventsupdated  += EVENTSUPDATEDHANDLER; }
                finally { g_criticalSection.Leave(); }
                
                
                
                
            }
            catch(Exception e) { ObjectCatchHandler(e); }
            finally { ObjectFinallyHandler(); }
            // Returns the object it was given, as the other entry points return theirs.
            return __obj__;
            }
            
        /// <summary>
        /// Creates every signal, registers it under its number in the list for its kind, and
        /// attaches the input handlers. Both the arrays and the handler loops use slots 1 to 6.
        /// </summary>
        public override void LogosSplusInitialize()
        {
            _SplusNVRAM = new SplusNVRAM(this);
            // ASCII string with a declared capacity of 100 characters that holds the current
            // layout's htmlroot.
            BASEHTMLROOT  = new CrestronString( CrestronStringEncoding.eEncodingASCII, 100, this );
            
            
            
            
            SELECTNEWLAYOUT = new DigitalInput( SELECTNEWLAYOUT__DigitalInput__, this );
            m_DigitalInputList.Add( SELECTNEWLAYOUT__DigitalInput__, SELECTNEWLAYOUT );
            
            UPDATELAYOUTS = new DigitalInput( UPDATELAYOUTS__DigitalInput__, this );
            m_DigitalInputList.Add( UPDATELAYOUTS__DigitalInput__, UPDATELAYOUTS );
            
            ZONEACTIVE = new InOutArray<DigitalInput>( 6, this );
            for( uint i = 0; i < 6; i++ )
            {
                // Element i+1 gets signal number 2+i. The extra argument passes the array's base
                // number.
                ZONEACTIVE[i+1] = new DigitalInput( ZONEACTIVE__DigitalInput__ + i, ZONEACTIVE__DigitalInput__, this );
                m_DigitalInputList.Add( ZONEACTIVE__DigitalInput__ + i, ZONEACTIVE[i+1] );
            }
            
            LAYOUTSUPDATED = new DigitalOutput( LAYOUTSUPDATED__DigitalOutput__, this );
            m_DigitalOutputList.Add( LAYOUTSUPDATED__DigitalOutput__, LAYOUTSUPDATED );
            
            NEWTHEMESELECTED = new AnalogInput( NEWTHEMESELECTED__AnalogSerialInput__, this );
            m_AnalogInputList.Add( NEWTHEMESELECTED__AnalogSerialInput__, NEWTHEMESELECTED );
            
            LAYOUTNAME = new StringOutput( LAYOUTNAME__AnalogSerialOutput__, this );
            m_StringOutputList.Add( LAYOUTNAME__AnalogSerialOutput__, LAYOUTNAME );
            
            SIMSTRIKEXSIG = new StringOutput( SIMSTRIKEXSIG__AnalogSerialOutput__, this );
            m_StringOutputList.Add( SIMSTRIKEXSIG__AnalogSerialOutput__, SIMSTRIKEXSIG );
            
            LAYOUTSXSIG = new StringOutput( LAYOUTSXSIG__AnalogSerialOutput__, this );
            m_StringOutputList.Add( LAYOUTSXSIG__AnalogSerialOutput__, LAYOUTSXSIG );
            
            RAWJSON = new StringOutput( RAWJSON__AnalogSerialOutput__, this );
            m_StringOutputList.Add( RAWJSON__AnalogSerialOutput__, RAWJSON );
            
            BRIEFINGIMAGE = new StringOutput( BRIEFINGIMAGE__AnalogSerialOutput__, this );
            m_StringOutputList.Add( BRIEFINGIMAGE__AnalogSerialOutput__, BRIEFINGIMAGE );
            
            FULLSCREENIMAGE = new StringOutput( FULLSCREENIMAGE__AnalogSerialOutput__, this );
            m_StringOutputList.Add( FULLSCREENIMAGE__AnalogSerialOutput__, FULLSCREENIMAGE );
            
            SMALLIMAGE = new StringOutput( SMALLIMAGE__AnalogSerialOutput__, this );
            m_StringOutputList.Add( SMALLIMAGE__AnalogSerialOutput__, SMALLIMAGE );
            
            PREVIEWIMAGE = new StringOutput( PREVIEWIMAGE__AnalogSerialOutput__, this );
            m_StringOutputList.Add( PREVIEWIMAGE__AnalogSerialOutput__, PREVIEWIMAGE );
            
            PREVIEWNAME = new StringOutput( PREVIEWNAME__AnalogSerialOutput__, this );
            m_StringOutputList.Add( PREVIEWNAME__AnalogSerialOutput__, PREVIEWNAME );
            
            SIMWALLNAME = new StringOutput( SIMWALLNAME__AnalogSerialOutput__, this );
            m_StringOutputList.Add( SIMWALLNAME__AnalogSerialOutput__, SIMWALLNAME );
            
            IPAD_IMAGEOUT = new InOutArray<StringOutput>( 6, this );
            for( uint i = 0; i < 6; i++ )
            {
                IPAD_IMAGEOUT[i+1] = new StringOutput( IPAD_IMAGEOUT__AnalogSerialOutput__ + i, this );
                m_StringOutputList.Add( IPAD_IMAGEOUT__AnalogSerialOutput__ + i, IPAD_IMAGEOUT[i+1] );
            }
            
            
            SELECTNEWLAYOUT.OnDigitalPush.Add( new InputChangeHandlerWrapper( SELECTNEWLAYOUT_OnPush_0, false ) );
            
            for( uint i = 0; i < 6; i++ )
            {
                // Each zone input gets both a push and a release handler, so either edge refreshes
                // that zone's image.
                ZONEACTIVE[i+1].OnDigitalPush.Add( new InputChangeHandlerWrapper( ZONEACTIVE_OnPush_1, false ) );
                
            }
            
            for( uint i = 0; i < 6; i++ )
            {
                ZONEACTIVE[i+1].OnDigitalRelease.Add( new InputChangeHandlerWrapper( ZONEACTIVE_OnRelease_2, false ) );
                
            }
            
            UPDATELAYOUTS.OnDigitalPush.Add( new InputChangeHandlerWrapper( UPDATELAYOUTS_OnPush_3, false ) );
            NEWTHEMESELECTED.OnAnalogChange.Add( new InputChangeHandlerWrapper( NEWTHEMESELECTED_OnChange_4, false ) );
            // SplusNVRAM declares no members, so this registers no stored values.
            _SplusNVRAM.PopulateCustomAttributeList( true );
            
            NVRAM = _SplusNVRAM;
            
        }
        
        public override void LogosSimplSharpInitialize()
        {
            
            // The only place MYCONTROLLER is assigned. FunctionMain calls init on it and
            // subscribes to its event.
            MYCONTROLLER = new LayoutController();
            
        }
        
        public UserModuleClass_SYMETO_LAYOUTSV7 ( string InstanceName, string ReferenceID, Crestron.Logos.SplusObjects.CrestronStringEncoding nEncodingType ) : base( InstanceName, ReferenceID, nEncodingType ) {}
        
        
        /// <summary>
        /// Empty non-volatile structure, registered in LogosSplusInitialize and assigned to NVRAM.
        /// </summary>
        [SplusStructAttribute(-1, true, false)]
            public class SplusNVRAM : SplusStructureBase
            {
            
                public SplusNVRAM( SplusObject __caller__ ) : base( __caller__ ) {}
                
                
                
                
            }
            
            
        /// <summary>
        /// Returns 1 for null and 0 otherwise, giving callers an integer instead of a bool.
        /// </summary>
        public int IsNull ( object obj )
        {
            return (obj == null) ? 1 : 0;
        }
        
        /// <summary>
        /// Wraps CEvent so that Reset, Set and Wait report success as 1 or 0 instead of a bool.
        /// </summary>
        public class __CEvent__ : CEvent
        {
            public __CEvent__() : base() {}
            public void Close() { base.Close(); }
            public int Reset() { return base.Reset() ? 1 : 0; }
            public int Set() { return base.Set() ? 1 : 0; }
            /// <summary>
            /// Wait gives 1 when the event is signalled within timeOutInMs and 0 when it is not.
            /// </summary>
            public int Wait( int timeOutInMs ) { return base.Wait( timeOutInMs ) ? 1 : 0; }
        }
        /// <summary>
        /// Wraps CMutex so that WaitForMutex reports its result as 1 or 0.
        /// </summary>
        public class __CMutex__ : CMutex
        {
            public __CMutex__() : base() {}
            public void Close() { base.Close(); }
            public void ReleaseMutex() { base.ReleaseMutex(); }
            public int WaitForMutex() { return base.WaitForMutex() ? 1 : 0; }
       }
}
}
