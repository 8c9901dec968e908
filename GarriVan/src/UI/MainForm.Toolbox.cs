/*
 * Fills the main form's toolbox, an Infragistics explorer bar, with fifteen groups of command
 * entries, rebuilding it from empty each time LoadToolbox runs. Each group takes its caption from
 * the string resources and is filled through CreateToolboxItem before it is added to the toolbox,
 * so the order of the Add calls sets the order of the groups. Every entry pairs a resource caption
 * with a ToolboxItemType value and the Type of a command node class from one of the imported
 * command namespaces. The whole rebuild runs between BeginUpdate and EndUpdate, which must stay
 * paired around every group and item change.
 */
namespace GarriVan.UI
{
    using System;
    using System.Windows.Forms;
    using GarriVan.UI.Toolbox;
    using Infragistics.Win.UltraWinExplorerBar;
    using Infragistics.Win;

    using GarriVan.Commands.Scale;
    //Serial commands
    using GarriVan.Commands.Serial;
    //Analog commands
    using GarriVan.Commands.Analog;
    //Pulse Commands
    using GarriVan.Commands.Pulse;      
    //DigitalIO Commands
    using GarriVan.Commands.DigitalIO;
    //Math Commands
    using GarriVan.Commands.Math;       
    //Setpoint Commands
    using GarriVan.Commands.Setpoint;   
    //Storage Commands
    using GarriVan.Commands.Storage;    
    //Timer Commands
    using GarriVan.Commands.Timers;     
    //User Interface Commands
    using GarriVan.Commands.UI;          
    //Comparison Commands
    using GarriVan.Commands.Comparison; 
    //Conversion Commands
    using GarriVan.Commands.Conversion;
    using GarriVan.Commands.SystemSupport;
    //Print Commands
    using GarriVan.Commands.Print;      
    //String Commands
    using GarriVan.Commands.Strings;    


    public partial class MainForm : Form
    {
        /// <summary>
        /// Rebuilds the toolbox from scratch with 15 groups holding 118 entries in all, in a fixed
        /// order. Because the groups are cleared first, a second call replaces the content instead
        /// of doubling it. To add a command, add one more CreateToolboxItem call inside the right
        /// group block. To add a group, create it, set its Text, fill it and add it, all before
        /// EndUpdate.
        /// </summary>
        private void LoadToolbox()
        {
            // BeginUpdate holds off the bar's redrawing while groups are cleared and refilled, so
            // the user never sees a half-built toolbox; it is matched by the EndUpdate at the end
            // of the method.
            toolbox.BeginUpdate();
            // Clearing drops every group left from an earlier run, so the groups built below
            // become the only content; on the first run there is nothing to remove.
            toolbox.Groups.Clear();
            // Each group is built as a standalone object and filled before it joins the toolbox.
            // The fully qualified name here and the short name UltraExplorerBarGroup used further
            // down refer to the same type through the using directive.
            Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarGroup scalesGroup = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarGroup();
            // Captions come from the strongly typed Resources class, which looks strings up for
            // the current UI culture, so wording and translations change in the resource file
            // rather than here.
            scalesGroup.Text = GarriVan.Properties.Resources.ScalesGroupCaption;

            // The arguments are caption, target group, entry kind and command node Type. typeof
            // passes the class itself, so no node object is created on this line. All 17 scale
            // entries use ToolboxItemType.Decision, whether they read a value or change scale
            // state.
            CreateToolboxItem(GarriVan.Properties.Resources.ScalesGetValue, scalesGroup, ToolboxItemType.Decision, typeof(GetScaleValueCommandNode));
            CreateToolboxItem(GarriVan.Properties.Resources.ScalesAcquireTare, scalesGroup, ToolboxItemType.Decision, typeof(AcquireTareCommandNode));
            CreateToolboxItem(GarriVan.Properties.Resources.ScalesSetTare, scalesGroup, ToolboxItemType.Decision, typeof(SetScaleTareCommandNode));
            CreateToolboxItem(GarriVan.Properties.Resources.ScalesClearTare, scalesGroup, ToolboxItemType.Decision, typeof(ClearTareCommandNode));
            CreateToolboxItem(GarriVan.Properties.Resources.ScalesSetMode, scalesGroup, ToolboxItemType.Decision, typeof(SetScaleModeCommandNode));
            CreateToolboxItem(GarriVan.Properties.Resources.ScalesSetUnits, scalesGroup, ToolboxItemType.Decision, typeof(SetScaleUnitsCommandNode));
            CreateToolboxItem(GarriVan.Properties.Resources.ScalesZeroScale, scalesGroup, ToolboxItemType.Decision, typeof(ZeroScaleCommandNode));
            CreateToolboxItem(GarriVan.Properties.Resources.ScalesGetMotionState, scalesGroup, ToolboxItemType.Decision, typeof(GetMotionStateCommandNode));
            CreateToolboxItem(GarriVan.Properties.Resources.ScalesGetCenterOfZero, scalesGroup, ToolboxItemType.Decision, typeof(GetCenterOfZeroCommandNode));
            CreateToolboxItem(GarriVan.Properties.Resources.ScalesGetInRangeState, scalesGroup, ToolboxItemType.Decision, typeof(GetScaleInRangeCommandNode));
            CreateToolboxItem(GarriVan.Properties.Resources.ScalesGetUnitsString, scalesGroup, ToolboxItemType.Decision, typeof(GetCurrentUnitsStringCommandNode));
            // The accumulator entries (get value, set value, get count, get average, clear) stay
            // Decision like the rest of the group, even though some read and some write.
            CreateToolboxItem(GarriVan.Properties.Resources.ScalesGetAccumulatorValue, scalesGroup, ToolboxItemType.Decision, typeof(GetAccumulatorValueCommandNode));
            CreateToolboxItem(GarriVan.Properties.Resources.ScalesSetAccumulatorValue, scalesGroup, ToolboxItemType.Decision, typeof(SetAccumulatorValueCommandNode));
            CreateToolboxItem(GarriVan.Properties.Resources.ScalesGetAccumulatorCount, scalesGroup, ToolboxItemType.Decision, typeof(GetAccumulatorCountCommandNode));
            CreateToolboxItem(GarriVan.Properties.Resources.ScalesGetAverageAccumulatorValue, scalesGroup, ToolboxItemType.Decision, typeof(GetAverageAccumulatorValueCommandNode));
            CreateToolboxItem(GarriVan.Properties.Resources.ScalesClearAccumulator, scalesGroup, ToolboxItemType.Decision, typeof(ClearAccumulatorCommandNode));
            CreateToolboxItem(GarriVan.Properties.Resources.ScaleGetRateOfChange, scalesGroup, ToolboxItemType.Decision, typeof(GetScaleRateOfChangeCommandNode));

            // The scales group is added first, so it heads the group collection; every later block
            // repeats the same create, caption, fill and add steps.
            toolbox.Groups.Add(scalesGroup);

            Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarGroup serialIOGroup = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarGroup();
            serialIOGroup.Text = GarriVan.Properties.Resources.SerialIOGroupCaption;

            // Serial writes are Process entries while the read is a Decision, so the kind is
            // chosen for each command rather than for each group; a new serial command needs its
            // own choice of kind.
            CreateToolboxItem(GarriVan.Properties.Resources.SerialIOWriteSerial, serialIOGroup, ToolboxItemType.Process, typeof(WriteSerialCommandNode));
            CreateToolboxItem(GarriVan.Properties.Resources.SerialIOReadSerial, serialIOGroup, ToolboxItemType.Decision, typeof(ReadSerialCommandNode));
            CreateToolboxItem(GarriVan.Properties.Resources.SerialIOWriteSerialCharacter, serialIOGroup, ToolboxItemType.Process, typeof(WriteSerialCharacterCommandNode));

            toolbox.Groups.Add(serialIOGroup);

            Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarGroup analogGroup = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarGroup();
            analogGroup.Text = GarriVan.Properties.Resources.AnalogGroupCaption;

            // The analog group holds a single entry, which is a Decision like the scale commands.
            CreateToolboxItem(GarriVan.Properties.Resources.SetAnalogOut, analogGroup, ToolboxItemType.Decision, typeof(SetAnalogOutCommandNode));

            toolbox.Groups.Add(analogGroup);

            Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarGroup pulseGroup = new UltraExplorerBarGroup();
            pulseGroup.Text = GarriVan.Properties.Resources.PulseGroupCaption;

            // The two pulse getters are DataOutput and clearing the count is Process. Digital IO
            // and storage below follow a similar pattern, with getters and writers given different
            // kinds.
            CreateToolboxItem(GarriVan.Properties.Resources.GetPulseRate, pulseGroup, ToolboxItemType.DataOutput, typeof(GetPulseRateCommandNode));
            CreateToolboxItem(GarriVan.Properties.Resources.GetPulseCount, pulseGroup, ToolboxItemType.DataOutput, typeof(GetPulseCountCommandNode));
            CreateToolboxItem(GarriVan.Properties.Resources.ClearPulseCount, pulseGroup, ToolboxItemType.Process, typeof(ClearPulseCountCommandNode));


            toolbox.Groups.Add(pulseGroup);

            // Digital IO toolbox group
            //
            UltraExplorerBarGroup digitalIOGroup = new UltraExplorerBarGroup();
            digitalIOGroup.Text = GarriVan.Properties.Resources.DigitalIOGroupCaption;

            // Reading either an input or an output state is a Decision entry; setting an output is
            // Process.
            CreateToolboxItem(GarriVan.Properties.Resources.DigitalInputGetState, digitalIOGroup, ToolboxItemType.Decision, typeof(GetDigitalInputStateCommandNode));
            CreateToolboxItem(GarriVan.Properties.Resources.DigitalOutputGetState, digitalIOGroup, ToolboxItemType.Decision, typeof(GetDigitalOutputStateCommandNode));
            CreateToolboxItem(GarriVan.Properties.Resources.DigitalOutputSetState, digitalIOGroup, ToolboxItemType.Process, typeof(SetDigitalOutputStateCommandNode));

            toolbox.Groups.Add(digitalIOGroup);

            // Math Commands toolbox group
            //
            UltraExplorerBarGroup mathGroup = new UltraExplorerBarGroup();
            mathGroup.Text = GarriVan.Properties.Resources.MathGroupCaption;

            // Math is the largest group, with 21 entries: nine arithmetic entries (integer and
            // real forms of add, subtract, multiply and divide, plus modulo), then ten
            // single-function entries, then increment and decrement. Every arithmetic and function
            // entry is DataOutput.
            CreateToolboxItem(GarriVan.Properties.Resources.MathAddInteger, mathGroup, ToolboxItemType.DataOutput, typeof(AddReturnIntCommandNode));
            CreateToolboxItem(GarriVan.Properties.Resources.MathAddReal, mathGroup, ToolboxItemType.DataOutput, typeof(AddReturnRealCommandNode));
            CreateToolboxItem(GarriVan.Properties.Resources.MathSubtractInteger, mathGroup, ToolboxItemType.DataOutput, typeof(SubReturnIntCommandNode));
            CreateToolboxItem(GarriVan.Properties.Resources.MathSubtractReal, mathGroup, ToolboxItemType.DataOutput, typeof(SubReturnRealCommandNode));
            CreateToolboxItem(GarriVan.Properties.Resources.MathMultiplyInteger, mathGroup, ToolboxItemType.DataOutput, typeof(MultReturnIntCommandNode));
            CreateToolboxItem(GarriVan.Properties.Resources.MathMultiplyReal, mathGroup, ToolboxItemType.DataOutput, typeof(MultReturnRealCommandNode));
            CreateToolboxItem(GarriVan.Properties.Resources.MathDivideInteger, mathGroup, ToolboxItemType.DataOutput, typeof(DivideReturnIntCommandNode));
            CreateToolboxItem(GarriVan.Properties.Resources.MathDivideReal, mathGroup, ToolboxItemType.DataOutput, typeof(DivideReturnRealCommandNode));
            CreateToolboxItem(GarriVan.Properties.Resources.MathModulo, mathGroup, ToolboxItemType.DataOutput, typeof(ModulusCommandNode));

            // The function entries follow the arithmetic ones directly; the blank line only
            // separates them in the source and has no effect on what the toolbox receives.
            CreateToolboxItem(GarriVan.Properties.Resources.MathSin, mathGroup, ToolboxItemType.DataOutput, typeof(SineCommandNode));
            CreateToolboxItem(GarriVan.Properties.Resources.MathCos, mathGroup, ToolboxItemType.DataOutput, typeof(CosineCommandNode));
            CreateToolboxItem(GarriVan.Properties.Resources.MathTan, mathGroup, ToolboxItemType.DataOutput, typeof(TangentCommandNode));
            CreateToolboxItem(GarriVan.Properties.Resources.MathArc, mathGroup, ToolboxItemType.DataOutput, typeof(ArcTangentCommandNode));
            CreateToolboxItem(GarriVan.Properties.Resources.MathExp, mathGroup, ToolboxItemType.DataOutput, typeof(ExpCommandNode));
            CreateToolboxItem(GarriVan.Properties.Resources.MathAbs, mathGroup, ToolboxItemType.DataOutput, typeof(AbsCommandNode));
            CreateToolboxItem(GarriVan.Properties.Resources.MathCeil, mathGroup, ToolboxItemType.DataOutput, typeof(CeilCommandNode));
            CreateToolboxItem(GarriVan.Properties.Resources.MathLog, mathGroup, ToolboxItemType.DataOutput, typeof(LogCommandNode));
            CreateToolboxItem(GarriVan.Properties.Resources.MathLog10, mathGroup, ToolboxItemType.DataOutput, typeof(Log10CommandNode));
            CreateToolboxItem(GarriVan.Properties.Resources.MathSquareRoot, mathGroup, ToolboxItemType.DataOutput, typeof(SqrtCommandNode));

            // Increment and Decrement are the only Process entries in the math group.
            CreateToolboxItem(GarriVan.Properties.Resources.Increment, mathGroup, ToolboxItemType.Process, typeof(IncrementCommandNode));
            CreateToolboxItem(GarriVan.Properties.Resources.Decrement, mathGroup, ToolboxItemType.Process, typeof(DecrementCommandNode));

            toolbox.Groups.Add(mathGroup);

            // Setpoints toolbox group
            //
            UltraExplorerBarGroup setpointsGroup = new UltraExplorerBarGroup();
            setpointsGroup.Text = GarriVan.Properties.Resources.SetpointsGroupCaption;

            // All 15 setpoint entries are Decision items, including the four batch controls after
            // the blank line. GetValueCommandNode and SetValueCommandNode have generic names and
            // are resolved through the using directives like every other type here.
            CreateToolboxItem(GarriVan.Properties.Resources.SetpointsEnableSetpoint, setpointsGroup, ToolboxItemType.Decision, typeof(EnableSPCommandNode));
            CreateToolboxItem(GarriVan.Properties.Resources.SetpointsDisableSetpoint, setpointsGroup, ToolboxItemType.Decision, typeof(DisableSPCommandNode));
            CreateToolboxItem(GarriVan.Properties.Resources.SetpointsGetValue, setpointsGroup, ToolboxItemType.Decision, typeof(GetValueCommandNode));
            CreateToolboxItem(GarriVan.Properties.Resources.SetpointsSetValue, setpointsGroup, ToolboxItemType.Decision, typeof(SetValueCommandNode));
            CreateToolboxItem(GarriVan.Properties.Resources.SetpointsGetCapturedValue, setpointsGroup, ToolboxItemType.Decision, typeof(GetCapturedValueCommandNode));
            CreateToolboxItem(GarriVan.Properties.Resources.SetpointsGetPreactValue, setpointsGroup, ToolboxItemType.Decision, typeof(GetPreactValueCommandNode));
            CreateToolboxItem(GarriVan.Properties.Resources.SetpointsSetPreactValue, setpointsGroup, ToolboxItemType.Decision, typeof(SetPreactValueCommandNode));
            CreateToolboxItem(GarriVan.Properties.Resources.SetpointsGetHysteresisValue, setpointsGroup, ToolboxItemType.Decision, typeof(GetHysteresisValueCommandNode));
            CreateToolboxItem(GarriVan.Properties.Resources.SetpointsSetHysteresisValue, setpointsGroup, ToolboxItemType.Decision, typeof(SetHysteresisValueCommandNode));
            CreateToolboxItem(GarriVan.Properties.Resources.SetpointsGetTripBandvalue, setpointsGroup, ToolboxItemType.Decision, typeof(GetTripBandValueCommandNode));
            CreateToolboxItem(GarriVan.Properties.Resources.SetpointsSetTripBandvalue, setpointsGroup, ToolboxItemType.Decision, typeof(SetTripBandValueCommandNode));

            // The batch start, stop, pause and reset entries sit in the setpoints group instead of
            // a group of their own, so they appear after the trip band entries.
            CreateToolboxItem(GarriVan.Properties.Resources.SetpointsStartBatch, setpointsGroup, ToolboxItemType.Decision, typeof(StartBatchCommandNode));
            CreateToolboxItem(GarriVan.Properties.Resources.SetpointsStopBatch, setpointsGroup, ToolboxItemType.Decision, typeof(StopBatchCommandNode));
            CreateToolboxItem(GarriVan.Properties.Resources.SetpointsPauseBatch, setpointsGroup, ToolboxItemType.Decision, typeof(PauseBatchCommandNode));
            CreateToolboxItem(GarriVan.Properties.Resources.SetpointsResetBatch, setpointsGroup, ToolboxItemType.Decision, typeof(ResetBatchCommandNode));

            toolbox.Groups.Add(setpointsGroup);

            // Storage toolbox group
            //
            UltraExplorerBarGroup storageGroup = new UltraExplorerBarGroup();
            storageGroup.Text = GarriVan.Properties.Resources.StorageGroupCaption;

            // Storage entries come in sets for each data type: read is DataOutput, write is
            // Process and find is Decision. Real values have only read and write, which gives the
            // group 11 entries.
            CreateToolboxItem(GarriVan.Properties.Resources.StorageReadReal, storageGroup, ToolboxItemType.DataOutput, typeof(ReadRealCommandNode));
            CreateToolboxItem(GarriVan.Properties.Resources.StorageWriteReal, storageGroup, ToolboxItemType.Process, typeof(WriteRealCommandNode));

            CreateToolboxItem(GarriVan.Properties.Resources.StorageReadInteger, storageGroup, ToolboxItemType.DataOutput, typeof(ReadIntegerCommandNode));
            CreateToolboxItem(GarriVan.Properties.Resources.StorageWriteInteger, storageGroup, ToolboxItemType.Process, typeof(WriteIntegerCommandNode));
            CreateToolboxItem(GarriVan.Properties.Resources.StorageFindInteger, storageGroup, ToolboxItemType.Decision, typeof(FindIntegerCommandNode));

            // Strings and date-times below get the full read, write and find set; a new stored
            // type would follow the same three kinds.
            CreateToolboxItem(GarriVan.Properties.Resources.StorageReadString, storageGroup, ToolboxItemType.DataOutput, typeof(ReadStringCommandNode));            
            CreateToolboxItem(GarriVan.Properties.Resources.StorageWriteString, storageGroup, ToolboxItemType.Process, typeof(WriteStringCommandNode));
            CreateToolboxItem(GarriVan.Properties.Resources.StorageFindString, storageGroup, ToolboxItemType.Decision, typeof(FindStringCommandNode));

            CreateToolboxItem(GarriVan.Properties.Resources.StorageReadDateTime, storageGroup, ToolboxItemType.DataOutput, typeof(ReadDateTimeCommandNode));
            CreateToolboxItem(GarriVan.Properties.Resources.StorageWriteDateTime, storageGroup, ToolboxItemType.Process, typeof(WriteDateTimeCommandNode));
            CreateToolboxItem(GarriVan.Properties.Resources.StorageFindDateTime, storageGroup, ToolboxItemType.Decision, typeof(FindDateTimeCommandNode));

            toolbox.Groups.Add(storageGroup);

            // Timers toolbox group
            //
            UltraExplorerBarGroup timersGroup = new UltraExplorerBarGroup();
            timersGroup.Text = GarriVan.Properties.Resources.TimersGroupCaption;

            // Every timer entry is Process. Several node types here have generic names
            // (StartCommandNode, PauseCommandNode, ResetCommandNode, SetModeCommandNode). C#
            // resolves each one through the using directives, so importing another namespace with
            // a class of the same name makes the reference ambiguous and the file no longer
            // compiles.
            CreateToolboxItem(GarriVan.Properties.Resources.TimersSetDuration, timersGroup, ToolboxItemType.Process, typeof(SetDurationCommandNode));
            CreateToolboxItem(GarriVan.Properties.Resources.TimersSetMode, timersGroup, ToolboxItemType.Process, typeof(SetModeCommandNode));
            CreateToolboxItem(GarriVan.Properties.Resources.TimersStartTimer, timersGroup, ToolboxItemType.Process, typeof(StartCommandNode));
            CreateToolboxItem(GarriVan.Properties.Resources.TimersPauseTimer, timersGroup, ToolboxItemType.Process, typeof(PauseCommandNode));
            CreateToolboxItem(GarriVan.Properties.Resources.TimersResetTimer, timersGroup, ToolboxItemType.Process, typeof(ResetCommandNode));
            CreateToolboxItem(GarriVan.Properties.Resources.TimersSetTimerDigout, timersGroup, ToolboxItemType.Process, typeof(SetTimerDigoutCommandNode));

            toolbox.Groups.Add(timersGroup);

            // User Interface Commands toolbox group
            //
            UltraExplorerBarGroup userInterfaceGroup = new UltraExplorerBarGroup();
            userInterfaceGroup.Text = GarriVan.Properties.Resources.UserInterfaceGroupCaption;

            // The three prompts for a string, integer or real are DataOutput, asking the user is
            // the only Decision, and the remaining five entries are Process.
            CreateToolboxItem(GarriVan.Properties.Resources.UIPromptUserForString, userInterfaceGroup, ToolboxItemType.DataOutput, typeof(GetStringCommandNode));
            CreateToolboxItem(GarriVan.Properties.Resources.UIPromptUserForInteger, userInterfaceGroup, ToolboxItemType.DataOutput, typeof(GetIntegerCommandNode));
            CreateToolboxItem(GarriVan.Properties.Resources.UIPromptUserForReal, userInterfaceGroup, ToolboxItemType.DataOutput, typeof(GetRealCommandNode));
            CreateToolboxItem(GarriVan.Properties.Resources.UIAskUser, userInterfaceGroup, ToolboxItemType.Decision, typeof(AskUserCommandNode));
            CreateToolboxItem(GarriVan.Properties.Resources.UIWaitForKeypress, userInterfaceGroup, ToolboxItemType.Process, typeof(WaitForKeyPressCommandNode));
            CreateToolboxItem(GarriVan.Properties.Resources.UIDisplayMessage, userInterfaceGroup, ToolboxItemType.Process, typeof(DisplayMessageCommandNode));
            CreateToolboxItem(GarriVan.Properties.Resources.UIClearMessage, userInterfaceGroup, ToolboxItemType.Process, typeof(ClearMessageCommandNode));
            CreateToolboxItem(GarriVan.Properties.Resources.UISetUserKeyText, userInterfaceGroup, ToolboxItemType.Process, typeof(SetUserKeyTextCommandNode));

            toolbox.Groups.Add(userInterfaceGroup);

            // Comparison toolbox group
            //
            UltraExplorerBarGroup comparisonGroup = new UltraExplorerBarGroup();
            comparisonGroup.Text = GarriVan.Properties.Resources.ComparisonsGroupCaption;

            // All nine comparison entries are Decision items: the logic operators And, Or and Not
            // as well as the six relational comparisons.
            CreateToolboxItem(GarriVan.Properties.Resources.CompareAnd, comparisonGroup, ToolboxItemType.Decision, typeof(AndCommandNode));
            CreateToolboxItem(GarriVan.Properties.Resources.CompareOr, comparisonGroup, ToolboxItemType.Decision, typeof(OrCommandNode));
            CreateToolboxItem(GarriVan.Properties.Resources.CompareNot, comparisonGroup, ToolboxItemType.Decision, typeof(NotCommandNode));
            CreateToolboxItem(GarriVan.Properties.Resources.CompareGreaterThan, comparisonGroup, ToolboxItemType.Decision, typeof(GreaterThanCommandNode));
            CreateToolboxItem(GarriVan.Properties.Resources.CompareLessThan, comparisonGroup, ToolboxItemType.Decision, typeof(LessThanCommandNode));
            CreateToolboxItem(GarriVan.Properties.Resources.CompareNotEqualTo, comparisonGroup, ToolboxItemType.Decision, typeof(NotEqualToCommandNode));
            CreateToolboxItem(GarriVan.Properties.Resources.CompareEqualTo, comparisonGroup, ToolboxItemType.Decision, typeof(EqualToCommandNode));
            CreateToolboxItem(GarriVan.Properties.Resources.CompareGreaterThanOrEqualTo, comparisonGroup, ToolboxItemType.Decision, typeof(GreaterThanEqualToCommandNode));
            CreateToolboxItem(GarriVan.Properties.Resources.CompareLessThanOrEqualTo, comparisonGroup, ToolboxItemType.Decision, typeof(LessThanEqualToCommandNode));

            toolbox.Groups.Add(comparisonGroup);

            // Conversion commands toolbox group
            //
            UltraExplorerBarGroup conversionGroup = new UltraExplorerBarGroup();
            conversionGroup.Text = GarriVan.Properties.Resources.ConversionsGroupCaption;

            // All seven conversion entries are DataOutput. The last two take their captions from
            // resources named without the Convert prefix, so a search for Convert will not find
            // them.
            CreateToolboxItem(GarriVan.Properties.Resources.ConvertIntToString, conversionGroup, ToolboxItemType.DataOutput, typeof(IntegerToStringCommandNode));
            CreateToolboxItem(GarriVan.Properties.Resources.ConvertStringToInt, conversionGroup, ToolboxItemType.DataOutput, typeof(StringToIntegerCommandNode));
            CreateToolboxItem(GarriVan.Properties.Resources.ConvertRealToString, conversionGroup, ToolboxItemType.DataOutput, typeof(RealToStringCommandNode));
            CreateToolboxItem(GarriVan.Properties.Resources.ConvertStringToReal, conversionGroup, ToolboxItemType.DataOutput, typeof(StringToRealCommandNode));
            CreateToolboxItem(GarriVan.Properties.Resources.ConvertDateTimeToString, conversionGroup, ToolboxItemType.DataOutput, typeof(DateTimeToStringCommandNode));
            CreateToolboxItem(GarriVan.Properties.Resources.DateTimeToTimeString, conversionGroup, ToolboxItemType.DataOutput, typeof(DateTimeToTimeStringCommandNode));
            CreateToolboxItem(GarriVan.Properties.Resources.DateTimeToDateString, conversionGroup, ToolboxItemType.DataOutput, typeof(DateTimeToDateStringCommandNode));

            toolbox.Groups.Add(conversionGroup);

            // System Support commands group
            //
            UltraExplorerBarGroup systemSupportGroup = new UltraExplorerBarGroup();
            systemSupportGroup.Text = GarriVan.Properties.Resources.SystemSupportGroupCaption;

            // This group mixes kinds. The three time entries are DataOutput, locking or unlocking
            // the whole keypad is Decision, and locking or unlocking a single key is Process.
            CreateToolboxItem(GarriVan.Properties.Resources.SystemSupportGetSystemTime, systemSupportGroup, ToolboxItemType.DataOutput, typeof(GetSystemTimeCommandNode));
            CreateToolboxItem(GarriVan.Properties.Resources.SystemSupportSystemTimeToString, systemSupportGroup, ToolboxItemType.DataOutput, typeof(SystemTimeToStringCommandNode));
            CreateToolboxItem(GarriVan.Properties.Resources.SystemSupportSystemDateToString, systemSupportGroup, ToolboxItemType.DataOutput, typeof(SystemDateToStringCommandNode));

            CreateToolboxItem(GarriVan.Properties.Resources.SystemSupportLockKeypad, systemSupportGroup, ToolboxItemType.Decision, typeof(LockKeypadCommandNode));
            CreateToolboxItem(GarriVan.Properties.Resources.SystemSupportUnlockKeypad, systemSupportGroup, ToolboxItemType.Decision, typeof(UnlockKeypadCommandNode));
            CreateToolboxItem(GarriVan.Properties.Resources.SystemSupportLockKey, systemSupportGroup, ToolboxItemType.Process, typeof(LockKeyCommandNode));
            CreateToolboxItem(GarriVan.Properties.Resources.SystemSupportUnlockKey, systemSupportGroup, ToolboxItemType.Process, typeof(UnlockKeyCommandNode));

            // Calling a user procedure and looping are Process entries as well, which brings the
            // group to nine items.
            CreateToolboxItem(GarriVan.Properties.Resources.SystemSupportCallUserProcedure, systemSupportGroup, ToolboxItemType.Process, typeof(CallUserProcedureCommandNode));
            CreateToolboxItem(GarriVan.Properties.Resources.SystemSupportLoop, systemSupportGroup, ToolboxItemType.Process, typeof(LoopCommandNode));

            toolbox.Groups.Add(systemSupportGroup);

            // The print and strings groups are added last, after system support, so they end the
            // group collection in that order.
            UltraExplorerBarGroup printGroup = new UltraExplorerBarGroup();
            printGroup.Text = GarriVan.Properties.Resources.PrintGroupCaption;

            // Both print entries are Process; the extra spaces after the caption argument are only
            // layout in the source.
            CreateToolboxItem(GarriVan.Properties.Resources.PrintCommand,         printGroup, ToolboxItemType.Process, typeof(PrintCommandNode));
            CreateToolboxItem(GarriVan.Properties.Resources.SetPrintText, printGroup, ToolboxItemType.Process, typeof(SetPrintTextCommandNode));

            toolbox.Groups.Add(printGroup);

            UltraExplorerBarGroup stringsGroup = new UltraExplorerBarGroup();
            stringsGroup.Text = GarriVan.Properties.Resources.StringsGroupCaption;

            // StrCatCommandNode and StringChrCommandNode are DataOutput, while
            // StringEqualCommandNode is Decision, the same split as between the conversion and
            // comparison groups.
            CreateToolboxItem(GarriVan.Properties.Resources.StringAdd,   stringsGroup, ToolboxItemType.DataOutput, typeof(StrCatCommandNode));
            CreateToolboxItem(GarriVan.Properties.Resources.StringEqual, stringsGroup, ToolboxItemType.Decision,   typeof(StringEqualCommandNode));
            CreateToolboxItem(GarriVan.Properties.Resources.StringChr,   stringsGroup, ToolboxItemType.DataOutput, typeof(StringChrCommandNode));

            toolbox.Groups.Add(stringsGroup);

            // EndUpdate closes the BeginUpdate from the start of the method, so the bar redraws
            // once with all 15 groups in place. Any group or entry added after this line falls
            // outside that batch.
            toolbox.EndUpdate();
        }
    }
}
