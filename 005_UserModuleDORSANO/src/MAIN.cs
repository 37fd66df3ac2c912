/*
 * Connects a control program's signals to the static AudioTheme.AudioFXclass. Digital pushes,
 * analog changes and array-button presses each call one AudioFXclass method, and many handlers
 * then copy its public fields out to string and analog outputs. LogosSplusInitialize runs first:
 * it creates every signal with its number, registers it and attaches the handlers. FunctionMain
 * then waits for initialization, sets up the audio class, starts on theme 1 and POL entry 1, and
 * publishes the first lists. Handlers and FunctionMain share AudioFXclass's static fields, and an
 * output changes only when code in this class writes it.
 */
using System;
using Crestron.SimplSharp;
using Crestron.SimplSharp.CrestronIO;
using System.Timers;

using Crestron.Logos.SplusObjects;
using Crestron.Logos.SplusLibrary;
using AudioTheme;
namespace UserModule_DORSANO
{
    /// <summary>
    /// Every input handler follows one pattern. It casts its event argument to SignalEventArgs,
    /// calls SplusThreadStartCode and does its work inside try, and any exception goes to
    /// ObjectCatchHandler. ObjectFinallyHandler runs on every path. A throw from any AudioFXclass
    /// call skips the rest of that handler's steps, so outputs it had not reached yet keep their
    /// old values.
    /// </summary>
    public class UserModuleClass_DORSANO : SplusObject
    {
        static CCriticalSection g_criticalSection = new CCriticalSection();
        
        
        
        
        Crestron.Logos.SplusObjects.DigitalInput ENABLE_EOS_AUDIO;
        Crestron.Logos.SplusObjects.DigitalInput ILLUM1;
        Crestron.Logos.SplusObjects.DigitalInput ILLUM2;
        Crestron.Logos.SplusObjects.DigitalInput CLEARFILTERS;
        Crestron.Logos.SplusObjects.DigitalInput PLAYPOL;
        Crestron.Logos.SplusObjects.DigitalInput ENDOFSESSION;
        Crestron.Logos.SplusObjects.DigitalInput UPDATETHEMES;
        Crestron.Logos.SplusObjects.DigitalInput CHANGETHEME;
        Crestron.Logos.SplusObjects.DigitalInput SFXCLEARTRIGGERS;
        Crestron.Logos.SplusObjects.DigitalInput INIT;
        Crestron.Logos.SplusObjects.DigitalInput QSYSDEBUG;
        /// <summary>
        /// Each array holds buttons that share one handler, and that handler learns which element
        /// fired from the element's position.
        /// </summary>
        InOutArray<DigitalInput> SFXMAINPAGEBTNS;
        InOutArray<DigitalInput> SFXTRIGGERS;
        InOutArray<DigitalInput> SFXBUTTONS;
        InOutArray<DigitalInput> SFXTRIGGERBUTTONS;
        InOutArray<DigitalInput> TAGTOGGLEBUTTONS;
        Crestron.Logos.SplusObjects.AnalogInput THEMESELECT;
        Crestron.Logos.SplusObjects.AnalogInput PREVIEWTHEME;
        Crestron.Logos.SplusObjects.AnalogInput SFXSELECTED;
        Crestron.Logos.SplusObjects.AnalogInput POLSELECTED;
        Crestron.Logos.SplusObjects.StringInput XSIG;
        /// <summary>
        /// SFXFILEITEMCOUNT is the only analog output; every other output carries a string.
        /// </summary>
        Crestron.Logos.SplusObjects.AnalogOutput SFXFILEITEMCOUNT;
        Crestron.Logos.SplusObjects.StringOutput THEMESXSIG;
        Crestron.Logos.SplusObjects.StringOutput SFXXSIG;
        Crestron.Logos.SplusObjects.StringOutput POLXSIG;
        Crestron.Logos.SplusObjects.StringOutput SFXTAGSIG;
        Crestron.Logos.SplusObjects.StringOutput SFXBUTTONSSIG;
        Crestron.Logos.SplusObjects.StringOutput SFXTRIGGERBUTTONSSIG;
        Crestron.Logos.SplusObjects.StringOutput CURRENTTHEME;
        Crestron.Logos.SplusObjects.StringOutput CURRENTTHEMEIMAGE;
        Crestron.Logos.SplusObjects.StringOutput CURRENTPROCESSORIP;
        Crestron.Logos.SplusObjects.StringOutput PREVIEWTHEMEIMAGE;
        Crestron.Logos.SplusObjects.StringOutput PREVIEWTHEMENAME;
        Crestron.Logos.SplusObjects.StringOutput POLNAME;
        /// <summary>
        /// Digital input numbers. The single inputs take 0 to 10, and each array starts where the
        /// previous one ends: 11+12=23, 23+20=43, 43+12=55 and 55+20=75, so TAGTOGGLEBUTTONS covers
        /// 75 to 94. Resizing an array means moving the base of every later array, or two inputs
        /// would be registered under the same number.
        /// </summary>
        const uint ENABLE_EOS_AUDIO__DigitalInput__ = 0;
        const uint ILLUM1__DigitalInput__ = 1;
        const uint ILLUM2__DigitalInput__ = 2;
        const uint CLEARFILTERS__DigitalInput__ = 3;
        const uint PLAYPOL__DigitalInput__ = 4;
        const uint ENDOFSESSION__DigitalInput__ = 5;
        const uint UPDATETHEMES__DigitalInput__ = 6;
        const uint CHANGETHEME__DigitalInput__ = 7;
        const uint SFXCLEARTRIGGERS__DigitalInput__ = 8;
        const uint INIT__DigitalInput__ = 9;
        const uint QSYSDEBUG__DigitalInput__ = 10;
        const uint SFXMAINPAGEBTNS__DigitalInput__ = 11;
        const uint SFXTRIGGERS__DigitalInput__ = 23;
        const uint SFXBUTTONS__DigitalInput__ = 43;
        const uint SFXTRIGGERBUTTONS__DigitalInput__ = 55;
        const uint TAGTOGGLEBUTTONS__DigitalInput__ = 75;
        /// <summary>
        /// Analog and string inputs share one numbering, so XSIG takes 4 after the four analog
        /// inputs. A new input of either kind needs a number the other kind does not already use.
        /// </summary>
        const uint THEMESELECT__AnalogSerialInput__ = 0;
        const uint PREVIEWTHEME__AnalogSerialInput__ = 1;
        const uint SFXSELECTED__AnalogSerialInput__ = 2;
        const uint POLSELECTED__AnalogSerialInput__ = 3;
        const uint XSIG__AnalogSerialInput__ = 4;
        /// <summary>
        /// Outputs also share one numbering: the analog item count takes 0 and the twelve string
        /// outputs take 1 to 12.
        /// </summary>
        const uint SFXFILEITEMCOUNT__AnalogSerialOutput__ = 0;
        const uint THEMESXSIG__AnalogSerialOutput__ = 1;
        const uint SFXXSIG__AnalogSerialOutput__ = 2;
        const uint POLXSIG__AnalogSerialOutput__ = 3;
        const uint SFXTAGSIG__AnalogSerialOutput__ = 4;
        const uint SFXBUTTONSSIG__AnalogSerialOutput__ = 5;
        const uint SFXTRIGGERBUTTONSSIG__AnalogSerialOutput__ = 6;
        const uint CURRENTTHEME__AnalogSerialOutput__ = 7;
        const uint CURRENTTHEMEIMAGE__AnalogSerialOutput__ = 8;
        const uint CURRENTPROCESSORIP__AnalogSerialOutput__ = 9;
        const uint PREVIEWTHEMEIMAGE__AnalogSerialOutput__ = 10;
        const uint PREVIEWTHEMENAME__AnalogSerialOutput__ = 11;
        const uint POLNAME__AnalogSerialOutput__ = 12;
        ushort THEMESELECTED = 0;
        /// <summary>
        /// Created in LogosSplusInitialize and handed to the base NVRAM property.
        /// </summary>
        SplusNVRAM _SplusNVRAM;
        /// <summary>
        /// A push turns the debug mode on and the release handler below turns it off, so the mode
        /// follows the input's level for as long as it is held high.
        /// </summary>
        object QSYSDEBUG_OnPush_0(Object __EventInfo__)
        
            { 
            SignalEventArgs args = (SignalEventArgs)__EventInfo__;
            try
            { 
                SplusThreadStartCode(args);
                
                
                AudioTheme.AudioFXclass.qsysdebugon( ) ; 
                
                
            }
            catch(Exception e) { ObjectCatchHandler(e); }
            finally { ObjectFinallyHandler(args); }
            return this;
            
        }
        
    object QSYSDEBUG_OnRelease_1(Object __EventInfo__)
    
        { 
        SignalEventArgs args = (SignalEventArgs)__EventInfo__;
        try
        { 
            SplusThreadStartCode(args);
            
            
            AudioTheme.AudioFXclass.qsysdebugoff( ) ; 
            
            
        }
        catch(Exception e) { ObjectCatchHandler(e); }
        finally { ObjectFinallyHandler(args); }
        return this;
        
    }
    
/// <summary>
/// Runs only on the rising edge, because no release handler is attached to ILLUM1; ILLUM2 behaves
/// the same way.
/// </summary>
object ILLUM1_OnPush_2(Object __EventInfo__)
{ 
SignalEventArgs args = (SignalEventArgs)__EventInfo__;
try
{ 
SplusThreadStartCode(args);
AudioTheme.AudioFXclass.playIllum1( ) ; 
}
catch(Exception e) { ObjectCatchHandler(e); }
finally { ObjectFinallyHandler(args); }
return this;

}

object ILLUM2_OnPush_3(Object __EventInfo__)
{ 
SignalEventArgs args = (SignalEventArgs)__EventInfo__;
try
{ 
SplusThreadStartCode(args);
AudioTheme.AudioFXclass.playIllum2( ) ; 
}
catch(Exception e) { ObjectCatchHandler(e); }
finally { ObjectFinallyHandler(args); }
return this;

}

/// <summary>
/// Calls clearTriggers, then re-sends SFXTrigger_XSIG so the output reflects whatever state that
/// call leaves. SFXTRIGGERBUTTONS pushes refresh the same output.
/// </summary>
object SFXCLEARTRIGGERS_OnPush_4(Object __EventInfo__)
{ 
SignalEventArgs args = (SignalEventArgs)__EventInfo__;
try
{ 
SplusExecutionContext __context__ = SplusThreadStartCode(args);
AudioTheme.AudioFXclass.clearTriggers( ) ; 
__context__.SourceCodeLine = 106;
SFXTRIGGERBUTTONSSIG  .UpdateValue ( AudioTheme.AudioFXclass.SFXTrigger_XSIG  ) ; 
}
catch(Exception e) { ObjectCatchHandler(e); }
finally { ObjectFinallyHandler(args); }
return this;

}

/// <summary>
/// Calls showAllTags, then republishes the tags, the names and the item count in that order.
/// TAGTOGGLEBUTTONS pushes republish the same three outputs, so the tag and name outputs change
/// together whichever input changes them.
/// </summary>
object CLEARFILTERS_OnPush_5(Object __EventInfo__)
{ 
SignalEventArgs args = (SignalEventArgs)__EventInfo__;
try
{ 
SplusExecutionContext __context__ = SplusThreadStartCode(args);
AudioTheme.AudioFXclass.showAllTags( ) ; 
__context__.SourceCodeLine = 114;
SFXTAGSIG  .UpdateValue ( AudioTheme.AudioFXclass.SFX_tags_XSIG  ) ; 
__context__.SourceCodeLine = 115;
SFXXSIG  .UpdateValue ( AudioTheme.AudioFXclass.SFX_names_XSIG  ) ; 
__context__.SourceCodeLine = 116;
SFXFILEITEMCOUNT  .Value = (ushort) ( AudioTheme.AudioFXclass.SFXfileitemcount ) ; 
}
catch(Exception e) { ObjectCatchHandler(e); }
finally { ObjectFinallyHandler(args); }
return this;

}

/// <summary>
/// Both this handler and the release handler set playendofsessionaudio from the input's current
/// level, not from the edge. After either event the flag is 1 while the input is high and 0 while
/// it is low.
/// </summary>
object ENABLE_EOS_AUDIO_OnPush_6(Object __EventInfo__)
{ 
SignalEventArgs args = (SignalEventArgs)__EventInfo__;
try
{ 
SplusExecutionContext __context__ = SplusThreadStartCode(args);
  __context__.SourceCodeLine = 121;
if ( Functions.TestForTrue  ( ( ENABLE_EOS_AUDIO  .Value)  )  ) 
    { 
    __context__.SourceCodeLine = 123;
    AudioTheme.AudioFXclass.playendofsessionaudio = (short) ( 1 ) ; 
    } 
    
else 
    { 
    __context__.SourceCodeLine = 126;
    AudioTheme.AudioFXclass.playendofsessionaudio = (short) ( 0 ) ; 
    } 
    
}
catch(Exception e) { ObjectCatchHandler(e); }
finally { ObjectFinallyHandler(args); }
return this;

}

object ENABLE_EOS_AUDIO_OnRelease_7(Object __EventInfo__)
{ 
SignalEventArgs args = (SignalEventArgs)__EventInfo__;
try
{ 
SplusExecutionContext __context__ = SplusThreadStartCode(args);
  __context__.SourceCodeLine = 131;
if ( Functions.TestForTrue  ( ( ENABLE_EOS_AUDIO  .Value)  )  ) 
    { 
    __context__.SourceCodeLine = 133;
    AudioTheme.AudioFXclass.playendofsessionaudio = (short) ( 1 ) ; 
    } 
    
else 
    { 
    __context__.SourceCodeLine = 136;
    AudioTheme.AudioFXclass.playendofsessionaudio = (short) ( 0 ) ; 
    } 
    
}
catch(Exception e) { ObjectCatchHandler(e); }
finally { ObjectFinallyHandler(args); }
return this;

}

/// <summary>
/// No output is refreshed after playPOL; this handler publishes nothing.
/// </summary>
object PLAYPOL_OnPush_8(Object __EventInfo__)
{ 
SignalEventArgs args = (SignalEventArgs)__EventInfo__;
try
{ 
SplusThreadStartCode(args);
AudioTheme.AudioFXclass.playPOL( ) ; 
}
catch(Exception e) { ObjectCatchHandler(e); }
finally { ObjectFinallyHandler(args); }
return this;

}

/// <summary>
/// This handler does not test playendofsessionaudio itself; it calls endofsession on every push.
/// </summary>
object ENDOFSESSION_OnPush_9(Object __EventInfo__)
{ 
SignalEventArgs args = (SignalEventArgs)__EventInfo__;
try
{ 
SplusThreadStartCode(args);
AudioTheme.AudioFXclass.endofsession( ) ; 
}
catch(Exception e) { ObjectCatchHandler(e); }
finally { ObjectFinallyHandler(args); }
return this;

}

/// <summary>
/// Looks up the image and the name for the previewed index without calling setTheme. For example,
/// moving the preview to 3 updates only the two preview outputs, and a later CHANGETHEME push
/// applies that same value by calling setTheme(3).
/// </summary>
object PREVIEWTHEME_OnChange_10(Object __EventInfo__)
{ 
SignalEventArgs args = (SignalEventArgs)__EventInfo__;
try
{ 
SplusExecutionContext __context__ = SplusThreadStartCode(args);
  __context__.SourceCodeLine = 152;
PREVIEWTHEMEIMAGE  .UpdateValue ( AudioTheme.AudioFXclass.getThemeImage( PREVIEWTHEME  .IntValue )  ) ; 
__context__.SourceCodeLine = 153;
PREVIEWTHEMENAME  .UpdateValue ( AudioTheme.AudioFXclass.getThemeName( PREVIEWTHEME  .IntValue ) ) ; 
}
catch(Exception e) { ObjectCatchHandler(e); }
finally { ObjectFinallyHandler(args); }
return this;

}

/// <summary>
/// Repeats the two startup steps FunctionMain performs for the theme list: UpdateThemes, then the
/// theme names and the processor IP. No theme is reapplied, so CURRENTTHEME and CURRENTTHEMEIMAGE
/// keep their last values.
/// </summary>
object UPDATETHEMES_OnPush_11(Object __EventInfo__)
{ 
SignalEventArgs args = (SignalEventArgs)__EventInfo__;
try
{ 
SplusExecutionContext __context__ = SplusThreadStartCode(args);
AudioTheme.AudioFXclass.UpdateThemes( ) ; 
__context__.SourceCodeLine = 160;
THEMESXSIG  .UpdateValue ( AudioTheme.AudioFXclass.THEME_names_XSIG  ) ; 
__context__.SourceCodeLine = 161;
CURRENTPROCESSORIP  .UpdateValue ( AudioTheme.AudioFXclass.CurrentProcessorIP  ) ; 
}
catch(Exception e) { ObjectCatchHandler(e); }
finally { ObjectFinallyHandler(args); }
return this;

}

/// <summary>
/// Applies the previewed index with setTheme, then publishes in a fixed order. The current theme's
/// name and image go out first, then update() runs, and only after it come the POL names, SFX
/// names, item count and tags. Reading those lists before update() would publish whatever the
/// fields held before it ran.
/// </summary>
object CHANGETHEME_OnPush_12(Object __EventInfo__)
{ 
SignalEventArgs args = (SignalEventArgs)__EventInfo__;
try
{ 
SplusExecutionContext __context__ = SplusThreadStartCode(args);
AudioTheme.AudioFXclass.setTheme( PREVIEWTHEME  .IntValue ) ; 
__context__.SourceCodeLine = 170;
CURRENTTHEME  .UpdateValue ( AudioTheme.AudioFXclass.CurrentThemeName  ) ; 
__context__.SourceCodeLine = 171;
CURRENTTHEMEIMAGE  .UpdateValue ( AudioTheme.AudioFXclass.CurrentThemeImageHttpPath  ) ; 
__context__.SourceCodeLine = 173;
AudioTheme.AudioFXclass.update( ) ; 
__context__.SourceCodeLine = 176;
POLXSIG  .UpdateValue ( AudioTheme.AudioFXclass.POL_names_XSIG  ) ; 
__context__.SourceCodeLine = 178;
SFXXSIG  .UpdateValue ( AudioTheme.AudioFXclass.SFX_names_XSIG  ) ; 
__context__.SourceCodeLine = 179;
SFXFILEITEMCOUNT  .Value = (ushort) ( AudioTheme.AudioFXclass.SFXfileitemcount ) ; 
__context__.SourceCodeLine = 180;
SFXTAGSIG  .UpdateValue ( AudioTheme.AudioFXclass.SFX_tags_XSIG  ) ; 
}
catch(Exception e) { ObjectCatchHandler(e); }
finally { ObjectFinallyHandler(args); }
return this;

}

/// <summary>
/// GetLastModifiedArrayIndex gives the position under which the firing element was stored. Element
/// [3] carries number 25 (23 + 2), so pushing it calls playTrigger(3). No output is refreshed.
/// </summary>
object SFXTRIGGERS_OnPush_13(Object __EventInfo__)
{ 
SignalEventArgs args = (SignalEventArgs)__EventInfo__;
try
{ 
SplusThreadStartCode(args);
AudioTheme.AudioFXclass.playTrigger( (int)( Functions.GetLastModifiedArrayIndex( args ) ) ) ; 
}
catch(Exception e) { ObjectCatchHandler(e); }
finally { ObjectFinallyHandler(args); }
return this;

}

/// <summary>
/// Uses the same position scheme over 12 elements, numbers 11 to 22 at positions 1 to 12, and
/// passes the position to playSFXButton.
/// </summary>
object SFXMAINPAGEBTNS_OnPush_14(Object __EventInfo__)
{ 
SignalEventArgs args = (SignalEventArgs)__EventInfo__;
try
{ 
SplusThreadStartCode(args);
AudioTheme.AudioFXclass.playSFXButton( (int)( Functions.GetLastModifiedArrayIndex( args ) ) ) ; 
}
catch(Exception e) { ObjectCatchHandler(e); }
finally { ObjectFinallyHandler(args); }
return this;

}

/// <summary>
/// Passes the pushed position (1 to 12, numbers 43 to 54) to setFiletoButton, then republishes
/// SFXBUTTONSSIG from SFXTriggerButtons_XSIG.
/// </summary>
object SFXBUTTONS_OnPush_15(Object __EventInfo__)
{ 
SignalEventArgs args = (SignalEventArgs)__EventInfo__;
try
{ 
SplusExecutionContext __context__ = SplusThreadStartCode(args);
AudioTheme.AudioFXclass.setFiletoButton( (int)( Functions.GetLastModifiedArrayIndex( args ) ) ) ; 
__context__.SourceCodeLine = 199;
SFXBUTTONSSIG  .UpdateValue ( AudioTheme.AudioFXclass.SFXTriggerButtons_XSIG  ) ; 
}
catch(Exception e) { ObjectCatchHandler(e); }
finally { ObjectFinallyHandler(args); }
return this;

}

/// <summary>
/// Passes the pushed position (1 to 20, numbers 55 to 74) to setFiletoTrigger, then refreshes
/// SFXTRIGGERBUTTONSSIG, the same output SFXCLEARTRIGGERS writes.
/// </summary>
object SFXTRIGGERBUTTONS_OnPush_16(Object __EventInfo__)
{ 
SignalEventArgs args = (SignalEventArgs)__EventInfo__;
try
{ 
SplusExecutionContext __context__ = SplusThreadStartCode(args);
AudioTheme.AudioFXclass.setFiletoTrigger( (int)( Functions.GetLastModifiedArrayIndex( args ) ) ) ; 
__context__.SourceCodeLine = 207;
SFXTRIGGERBUTTONSSIG  .UpdateValue ( AudioTheme.AudioFXclass.SFXTrigger_XSIG  ) ; 
}
catch(Exception e) { ObjectCatchHandler(e); }
finally { ObjectFinallyHandler(args); }
return this;

}

/// <summary>
/// Passes the analog value to setFiletoPol and reads getPOLname() only afterwards, so POLNAME
/// reflects that call. This is the only place POLNAME is written.
/// </summary>
object POLSELECTED_OnChange_17(Object __EventInfo__)
{ 
SignalEventArgs args = (SignalEventArgs)__EventInfo__;
try
{ 
SplusExecutionContext __context__ = SplusThreadStartCode(args);
AudioTheme.AudioFXclass.setFiletoPol( POLSELECTED  .IntValue ) ; 
__context__.SourceCodeLine = 216;
POLNAME  .UpdateValue ( AudioTheme.AudioFXclass.getPOLname( )  ) ; 
}
catch(Exception e) { ObjectCatchHandler(e); }
finally { ObjectFinallyHandler(args); }
return this;

}

/// <summary>
/// Only stores the index in SFXVisibleFileSelected; this handler calls no AudioFXclass method and
/// publishes nothing.
/// </summary>
object SFXSELECTED_OnChange_18(Object __EventInfo__)
{ 
SignalEventArgs args = (SignalEventArgs)__EventInfo__;
try
{ 
SplusThreadStartCode(args);
AudioTheme.AudioFXclass.SFXVisibleFileSelected = SFXSELECTED  .IntValue ; 
}
catch(Exception e) { ObjectCatchHandler(e); }
finally { ObjectFinallyHandler(args); }
return this;

}

/// <summary>
/// Passes the pushed position (1 to 20, numbers 75 to 94) to toggleTag, then republishes the tags,
/// the names and the item count in the same order CLEARFILTERS uses.
/// </summary>
object TAGTOGGLEBUTTONS_OnPush_19(Object __EventInfo__)
{ 
SignalEventArgs args = (SignalEventArgs)__EventInfo__;
try
{ 
SplusExecutionContext __context__ = SplusThreadStartCode(args);
AudioTheme.AudioFXclass.toggleTag( (int)( Functions.GetLastModifiedArrayIndex( args ) ) ) ; 
__context__.SourceCodeLine = 229;
SFXTAGSIG  .UpdateValue ( AudioTheme.AudioFXclass.SFX_tags_XSIG  ) ; 
__context__.SourceCodeLine = 230;
SFXXSIG  .UpdateValue ( AudioTheme.AudioFXclass.SFX_names_XSIG  ) ; 
__context__.SourceCodeLine = 231;
SFXFILEITEMCOUNT  .Value = (ushort) ( AudioTheme.AudioFXclass.SFXfileitemcount ) ; 
}
catch(Exception e) { ObjectCatchHandler(e); }
finally { ObjectFinallyHandler(args); }
return this;

}

/// <summary>
/// Calls initialize(), a different method from the init() that FunctionMain calls, and publishes no
/// outputs.
/// </summary>
object INIT_OnPush_20(Object __EventInfo__)
{ 
SignalEventArgs args = (SignalEventArgs)__EventInfo__;
try
{ 
SplusThreadStartCode(args);
AudioTheme.AudioFXclass.initialize( ) ; 
}
catch(Exception e) { ObjectCatchHandler(e); }
finally { ObjectFinallyHandler(args); }
return this;

}

/// <summary>
/// Runs once at startup. Each output is read right after the call that precedes it, so it carries
/// whatever that call leaves in the shared fields. The resulting starting state is theme 1, POL
/// entry 1, and every list output filled.
/// </summary>
public override object FunctionMain (  object __obj__ ) 
    { 
    try
    {
        SplusExecutionContext __context__ = SplusFunctionMainStartCode();
        
        __context__.SourceCodeLine = 254;
        // Returns once module initialization has completed, and every AudioFXclass call below runs
        // after it.
        WaitForInitializationComplete ( ) ; 
        __context__.SourceCodeLine = 263;
        // The flag is set to 1 before init() and before every other AudioFXclass call in this
        // method.
        AudioTheme.AudioFXclass.copyThemeImage = (short) ( 1 ) ; 
        __context__.SourceCodeLine = 265;
        AudioTheme.AudioFXclass.init( ) ; 
        
        __context__.SourceCodeLine = 267;
        // These are the same two steps the UPDATETHEMES handler performs: refresh the themes, then
        // publish the names and the IP.
        AudioTheme.AudioFXclass.UpdateThemes( ) ; 
        
        __context__.SourceCodeLine = 269;
        THEMESXSIG  .UpdateValue ( AudioTheme.AudioFXclass.THEME_names_XSIG  ) ; 
        __context__.SourceCodeLine = 270;
        CURRENTPROCESSORIP  .UpdateValue ( AudioTheme.AudioFXclass.CurrentProcessorIP  ) ; 
        
        __context__.SourceCodeLine = 272;
        // Starts on theme 1, and the current-theme outputs are pushed right after, as CHANGETHEME
        // does with the previewed index.
        AudioTheme.AudioFXclass.setTheme( (ushort)( 1 )) ; 
        
        __context__.SourceCodeLine = 275;
        CURRENTTHEME  .UpdateValue ( AudioTheme.AudioFXclass.CurrentThemeName  ) ; 
        __context__.SourceCodeLine = 276;
        CURRENTTHEMEIMAGE  .UpdateValue ( AudioTheme.AudioFXclass.CurrentThemeImageHttpPath  ) ; 
        
        __context__.SourceCodeLine = 278;
        // update() runs after setTheme and before the POL and SFX lists are read, the same order
        // CHANGETHEME keeps.
        AudioTheme.AudioFXclass.update( ) ; 
        
        __context__.SourceCodeLine = 281;
        POLXSIG  .UpdateValue ( AudioTheme.AudioFXclass.POL_names_XSIG  ) ; 
        
        __context__.SourceCodeLine = 283;
        // Selects POL entry 1 before the SFX outputs are sent. POLNAME is not written here; only
        // POLSELECTED changes write it.
        AudioTheme.AudioFXclass.setFiletoPol( (ushort)( 1 )) ; 
        
        __context__.SourceCodeLine = 286;
        SFXXSIG  .UpdateValue ( AudioTheme.AudioFXclass.SFX_names_XSIG  ) ; 
        __context__.SourceCodeLine = 287;
        SFXTAGSIG  .UpdateValue ( AudioTheme.AudioFXclass.SFX_tags_XSIG  ) ; 
        
        __context__.SourceCodeLine = 289;
        SFXBUTTONSSIG  .UpdateValue ( AudioTheme.AudioFXclass.SFXTriggerButtons_XSIG  ) ; 
        __context__.SourceCodeLine = 290;
        SFXTRIGGERBUTTONSSIG  .UpdateValue ( AudioTheme.AudioFXclass.SFXTrigger_XSIG  ) ; 
        __context__.SourceCodeLine = 291;
        SFXFILEITEMCOUNT  .Value = (ushort) ( AudioTheme.AudioFXclass.SFXfileitemcount ) ; 
        
        
    }
    catch(Exception e) { ObjectCatchHandler(e); }
    finally { ObjectFinallyHandler(); }
    return __obj__; 
    }
    
/// <summary>
/// Wraps CEvent so that Reset, Set and Wait return 1 or 0 instead of bool. These methods hide the
/// base methods rather than override them, so a call made through a plain CEvent reference reaches
/// the bool-returning base versions.
/// </summary>
public class __CEvent__ : CEvent
{
    public __CEvent__() : base() {}
    public new void Close() { base.Close(); }
    
    
    public new int Reset()
    {
        return base.Reset() ? 1 : 0;
    }
    
    public new int Set()
    {
        return base.Set() ? 1 : 0;
    }
    
    /// <summary>
    /// Returns 1 if the event was signalled within timeOutInMs milliseconds and 0 if the wait timed
    /// out.
    /// </summary>
    public new int Wait( int timeOutInMs )
    {
        return base.Wait( timeOutInMs ) ? 1 : 0;
    }
    
    
}

/// <summary>
/// Applies the same integer wrapping to CMutex. WaitForMutex maps its bool to 1 or 0, while
/// ReleaseMutex and Close pass straight through to the base class.
/// </summary>
public class __CMutex__ : CMutex
{
    public __CMutex__() : base() {}
    public new void Close() { base.Close(); }
    
    
    public new void ReleaseMutex()
    {
        base.ReleaseMutex();
    }
    
    public new int WaitForMutex()
    { 
        return base.WaitForMutex() ? 1 : 0;
    }
    
    
}

/// <summary>
/// Returns 1 for a null reference and 0 for anything else, giving an integer test instead of a
/// bool.
/// </summary>
public int IsNull( object obj )
{
    return (obj == null) ? 1 : 0;
}

/// <summary>
/// Declares no fields, so it holds no values; it is still created and assigned to NVRAM at the end
/// of LogosSplusInitialize.
/// </summary>
[SplusStructAttribute(-1, true, false)]
public class SplusNVRAM : SplusStructureBase
{

    public SplusNVRAM( SplusObject __caller__ ) : base ( __caller__ ) {}
    
    
};

/// <summary>
/// Builds the module's signals in three stages. First each single signal is created with its number
/// and registered in the matching list, then the array elements are created the same way, and only
/// then are handlers attached. Attaching comes last because each Add goes through an input field;
/// reaching a field before its signal exists would hit a null reference.
/// </summary>
public override void LogosSplusInitialize()
{
    _SplusNVRAM = new SplusNVRAM(this);
    
    ENABLE_EOS_AUDIO = new DigitalInput( ENABLE_EOS_AUDIO__DigitalInput__, this );
    m_DigitalInputList.Add( ENABLE_EOS_AUDIO__DigitalInput__, ENABLE_EOS_AUDIO );
    
    ILLUM1 = new DigitalInput( ILLUM1__DigitalInput__, this );
    m_DigitalInputList.Add( ILLUM1__DigitalInput__, ILLUM1 );
    
    ILLUM2 = new DigitalInput( ILLUM2__DigitalInput__, this );
    m_DigitalInputList.Add( ILLUM2__DigitalInput__, ILLUM2 );
    
    CLEARFILTERS = new DigitalInput( CLEARFILTERS__DigitalInput__, this );
    m_DigitalInputList.Add( CLEARFILTERS__DigitalInput__, CLEARFILTERS );
    
    PLAYPOL = new DigitalInput( PLAYPOL__DigitalInput__, this );
    m_DigitalInputList.Add( PLAYPOL__DigitalInput__, PLAYPOL );
    
    ENDOFSESSION = new DigitalInput( ENDOFSESSION__DigitalInput__, this );
    m_DigitalInputList.Add( ENDOFSESSION__DigitalInput__, ENDOFSESSION );
    
    UPDATETHEMES = new DigitalInput( UPDATETHEMES__DigitalInput__, this );
    m_DigitalInputList.Add( UPDATETHEMES__DigitalInput__, UPDATETHEMES );
    
    CHANGETHEME = new DigitalInput( CHANGETHEME__DigitalInput__, this );
    m_DigitalInputList.Add( CHANGETHEME__DigitalInput__, CHANGETHEME );
    
    SFXCLEARTRIGGERS = new DigitalInput( SFXCLEARTRIGGERS__DigitalInput__, this );
    m_DigitalInputList.Add( SFXCLEARTRIGGERS__DigitalInput__, SFXCLEARTRIGGERS );
    
    INIT = new DigitalInput( INIT__DigitalInput__, this );
    m_DigitalInputList.Add( INIT__DigitalInput__, INIT );
    
    QSYSDEBUG = new DigitalInput( QSYSDEBUG__DigitalInput__, this );
    m_DigitalInputList.Add( QSYSDEBUG__DigitalInput__, QSYSDEBUG );
    
    // The 12 main-page buttons. Elements are stored at 1..12, and each element keeps the array
    // base so GetLastModifiedArrayIndex can report its position.
    SFXMAINPAGEBTNS = new InOutArray<DigitalInput>( 12, this );
    for( uint i = 0; i < 12; i++ )
    {
        SFXMAINPAGEBTNS[i+1] = new DigitalInput( SFXMAINPAGEBTNS__DigitalInput__ + i, SFXMAINPAGEBTNS__DigitalInput__, this );
        m_DigitalInputList.Add( SFXMAINPAGEBTNS__DigitalInput__ + i, SFXMAINPAGEBTNS[i+1] );
    }
    
    // Holds 20 elements at positions 1 to 20, numbered 23 to 42.
    SFXTRIGGERS = new InOutArray<DigitalInput>( 20, this );
    for( uint i = 0; i < 20; i++ )
    {
        SFXTRIGGERS[i+1] = new DigitalInput( SFXTRIGGERS__DigitalInput__ + i, SFXTRIGGERS__DigitalInput__, this );
        m_DigitalInputList.Add( SFXTRIGGERS__DigitalInput__ + i, SFXTRIGGERS[i+1] );
    }
    
    // Holds 12 elements at positions 1 to 12, numbered 43 to 54.
    SFXBUTTONS = new InOutArray<DigitalInput>( 12, this );
    for( uint i = 0; i < 12; i++ )
    {
        SFXBUTTONS[i+1] = new DigitalInput( SFXBUTTONS__DigitalInput__ + i, SFXBUTTONS__DigitalInput__, this );
        m_DigitalInputList.Add( SFXBUTTONS__DigitalInput__ + i, SFXBUTTONS[i+1] );
    }
    
    // Holds 20 elements at positions 1 to 20, numbered 55 to 74.
    SFXTRIGGERBUTTONS = new InOutArray<DigitalInput>( 20, this );
    for( uint i = 0; i < 20; i++ )
    {
        SFXTRIGGERBUTTONS[i+1] = new DigitalInput( SFXTRIGGERBUTTONS__DigitalInput__ + i, SFXTRIGGERBUTTONS__DigitalInput__, this );
        m_DigitalInputList.Add( SFXTRIGGERBUTTONS__DigitalInput__ + i, SFXTRIGGERBUTTONS[i+1] );
    }
    
    // Holds 20 elements at positions 1 to 20, numbered 75 to 94.
    TAGTOGGLEBUTTONS = new InOutArray<DigitalInput>( 20, this );
    for( uint i = 0; i < 20; i++ )
    {
        TAGTOGGLEBUTTONS[i+1] = new DigitalInput( TAGTOGGLEBUTTONS__DigitalInput__ + i, TAGTOGGLEBUTTONS__DigitalInput__, this );
        m_DigitalInputList.Add( TAGTOGGLEBUTTONS__DigitalInput__ + i, TAGTOGGLEBUTTONS[i+1] );
    }
    
    THEMESELECT = new AnalogInput( THEMESELECT__AnalogSerialInput__, this );
    m_AnalogInputList.Add( THEMESELECT__AnalogSerialInput__, THEMESELECT );
    
    PREVIEWTHEME = new AnalogInput( PREVIEWTHEME__AnalogSerialInput__, this );
    m_AnalogInputList.Add( PREVIEWTHEME__AnalogSerialInput__, PREVIEWTHEME );
    
    SFXSELECTED = new AnalogInput( SFXSELECTED__AnalogSerialInput__, this );
    m_AnalogInputList.Add( SFXSELECTED__AnalogSerialInput__, SFXSELECTED );
    
    POLSELECTED = new AnalogInput( POLSELECTED__AnalogSerialInput__, this );
    m_AnalogInputList.Add( POLSELECTED__AnalogSerialInput__, POLSELECTED );
    
    SFXFILEITEMCOUNT = new AnalogOutput( SFXFILEITEMCOUNT__AnalogSerialOutput__, this );
    m_AnalogOutputList.Add( SFXFILEITEMCOUNT__AnalogSerialOutput__, SFXFILEITEMCOUNT );
    
    XSIG = new StringInput( XSIG__AnalogSerialInput__, 100, this );
    m_StringInputList.Add( XSIG__AnalogSerialInput__, XSIG );
    
    THEMESXSIG = new StringOutput( THEMESXSIG__AnalogSerialOutput__, this );
    m_StringOutputList.Add( THEMESXSIG__AnalogSerialOutput__, THEMESXSIG );
    
    SFXXSIG = new StringOutput( SFXXSIG__AnalogSerialOutput__, this );
    m_StringOutputList.Add( SFXXSIG__AnalogSerialOutput__, SFXXSIG );
    
    POLXSIG = new StringOutput( POLXSIG__AnalogSerialOutput__, this );
    m_StringOutputList.Add( POLXSIG__AnalogSerialOutput__, POLXSIG );
    
    SFXTAGSIG = new StringOutput( SFXTAGSIG__AnalogSerialOutput__, this );
    m_StringOutputList.Add( SFXTAGSIG__AnalogSerialOutput__, SFXTAGSIG );
    
    SFXBUTTONSSIG = new StringOutput( SFXBUTTONSSIG__AnalogSerialOutput__, this );
    m_StringOutputList.Add( SFXBUTTONSSIG__AnalogSerialOutput__, SFXBUTTONSSIG );
    
    SFXTRIGGERBUTTONSSIG = new StringOutput( SFXTRIGGERBUTTONSSIG__AnalogSerialOutput__, this );
    m_StringOutputList.Add( SFXTRIGGERBUTTONSSIG__AnalogSerialOutput__, SFXTRIGGERBUTTONSSIG );
    
    CURRENTTHEME = new StringOutput( CURRENTTHEME__AnalogSerialOutput__, this );
    m_StringOutputList.Add( CURRENTTHEME__AnalogSerialOutput__, CURRENTTHEME );
    
    CURRENTTHEMEIMAGE = new StringOutput( CURRENTTHEMEIMAGE__AnalogSerialOutput__, this );
    m_StringOutputList.Add( CURRENTTHEMEIMAGE__AnalogSerialOutput__, CURRENTTHEMEIMAGE );
    
    CURRENTPROCESSORIP = new StringOutput( CURRENTPROCESSORIP__AnalogSerialOutput__, this );
    m_StringOutputList.Add( CURRENTPROCESSORIP__AnalogSerialOutput__, CURRENTPROCESSORIP );
    
    PREVIEWTHEMEIMAGE = new StringOutput( PREVIEWTHEMEIMAGE__AnalogSerialOutput__, this );
    m_StringOutputList.Add( PREVIEWTHEMEIMAGE__AnalogSerialOutput__, PREVIEWTHEMEIMAGE );
    
    PREVIEWTHEMENAME = new StringOutput( PREVIEWTHEMENAME__AnalogSerialOutput__, this );
    m_StringOutputList.Add( PREVIEWTHEMENAME__AnalogSerialOutput__, PREVIEWTHEMENAME );
    
    POLNAME = new StringOutput( POLNAME__AnalogSerialOutput__, this );
    m_StringOutputList.Add( POLNAME__AnalogSerialOutput__, POLNAME );
    
    
    // Digital inputs run code only on the events listed here. For example, ENABLE_EOS_AUDIO gets
    // both push and release handlers, while the illumination inputs get push only.
    QSYSDEBUG.OnDigitalPush.Add( new InputChangeHandlerWrapper( QSYSDEBUG_OnPush_0, false ) );
    QSYSDEBUG.OnDigitalRelease.Add( new InputChangeHandlerWrapper( QSYSDEBUG_OnRelease_1, false ) );
    ILLUM1.OnDigitalPush.Add( new InputChangeHandlerWrapper( ILLUM1_OnPush_2, false ) );
    ILLUM2.OnDigitalPush.Add( new InputChangeHandlerWrapper( ILLUM2_OnPush_3, false ) );
    SFXCLEARTRIGGERS.OnDigitalPush.Add( new InputChangeHandlerWrapper( SFXCLEARTRIGGERS_OnPush_4, false ) );
    CLEARFILTERS.OnDigitalPush.Add( new InputChangeHandlerWrapper( CLEARFILTERS_OnPush_5, false ) );
    ENABLE_EOS_AUDIO.OnDigitalPush.Add( new InputChangeHandlerWrapper( ENABLE_EOS_AUDIO_OnPush_6, false ) );
    ENABLE_EOS_AUDIO.OnDigitalRelease.Add( new InputChangeHandlerWrapper( ENABLE_EOS_AUDIO_OnRelease_7, false ) );
    PLAYPOL.OnDigitalPush.Add( new InputChangeHandlerWrapper( PLAYPOL_OnPush_8, false ) );
    ENDOFSESSION.OnDigitalPush.Add( new InputChangeHandlerWrapper( ENDOFSESSION_OnPush_9, false ) );
    PREVIEWTHEME.OnAnalogChange.Add( new InputChangeHandlerWrapper( PREVIEWTHEME_OnChange_10, false ) );
    UPDATETHEMES.OnDigitalPush.Add( new InputChangeHandlerWrapper( UPDATETHEMES_OnPush_11, false ) );
    CHANGETHEME.OnDigitalPush.Add( new InputChangeHandlerWrapper( CHANGETHEME_OnPush_12, false ) );
    // Every element of an array gets the same handler, which tells the elements apart by position.
    // Each loop count matches the size the array was created with above, so every filled position
    // gets a handler.
    for( uint i = 0; i < 20; i++ )
        SFXTRIGGERS[i+1].OnDigitalPush.Add( new InputChangeHandlerWrapper( SFXTRIGGERS_OnPush_13, false ) );
        
    for( uint i = 0; i < 12; i++ )
        SFXMAINPAGEBTNS[i+1].OnDigitalPush.Add( new InputChangeHandlerWrapper( SFXMAINPAGEBTNS_OnPush_14, false ) );
        
    for( uint i = 0; i < 12; i++ )
        SFXBUTTONS[i+1].OnDigitalPush.Add( new InputChangeHandlerWrapper( SFXBUTTONS_OnPush_15, false ) );
        
    for( uint i = 0; i < 20; i++ )
        SFXTRIGGERBUTTONS[i+1].OnDigitalPush.Add( new InputChangeHandlerWrapper( SFXTRIGGERBUTTONS_OnPush_16, false ) );
        
    POLSELECTED.OnAnalogChange.Add( new InputChangeHandlerWrapper( POLSELECTED_OnChange_17, false ) );
    SFXSELECTED.OnAnalogChange.Add( new InputChangeHandlerWrapper( SFXSELECTED_OnChange_18, false ) );
    for( uint i = 0; i < 20; i++ )
        TAGTOGGLEBUTTONS[i+1].OnDigitalPush.Add( new InputChangeHandlerWrapper( TAGTOGGLEBUTTONS_OnPush_19, false ) );
        
    INIT.OnDigitalPush.Add( new InputChangeHandlerWrapper( INIT_OnPush_20, false ) );
    
    _SplusNVRAM.PopulateCustomAttributeList( true );
    
    // The base NVRAM property receives the structure only after its attribute list has been
    // populated on the line above.
    NVRAM = _SplusNVRAM;
    
}

public override void LogosSimplSharpInitialize()
{
    
    
}

/// <summary>
/// Passes the instance name, reference ID and string encoding to SplusObject. No signals are
/// created here; that happens in LogosSplusInitialize.
/// </summary>
public UserModuleClass_DORSANO ( string InstanceName, string ReferenceID, Crestron.Logos.SplusObjects.CrestronStringEncoding nEncodingType ) : base( InstanceName, ReferenceID, nEncodingType ) {}




}

}
