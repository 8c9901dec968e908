/*
 * Text box that checks its text against a regular expression built from the current culture's
 * decimal separator and negative sign. The pattern is rebuilt whenever AllowNegative or
 * IntegerOnly changes. Validation runs on a text change only when ValidateOnChange is set, so
 * otherwise IsValid keeps its last value. The ErrorProvider property passes straight through to
 * the validator.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Globalization;

namespace EVTADOR.Windows.Forms.Validation{
  [DesignerCategory("Code")]
  public class NumericTextBox : TextBox {

    private RegularExpressionValidator  m_validator;
    private bool                        m_allowNegative = false;
    private bool                        m_integerOnly = false;
    private bool                        m_validateOnChange = false;

    public NumericTextBox(): base() {
      // The validator is bound to this box and starts out valid, so a fresh empty box reports
      // IsValid true before any check runs.
      m_validator = new RegularExpressionValidator();
      m_validator.ControlToValidate = this;
      m_validator.IsValid = true;
      m_validator.ErrorMessage = "Entered data must be numeric.";
      SetExpression();
    }

    /// <summary>
    /// Design-time text changes never validate.
    /// </summary>
    protected override void OnTextChanged(EventArgs e){
      if ( !DesignMode ){
        if ( m_validateOnChange ){
          m_validator.Validate();
        }
      }
      base.OnTextChanged(e);
    }

    #region Private Methods
    /// <summary>
    /// Culture strings are read only here, so a later culture change takes effect only after one of
    /// the flags is set again. With IntegerOnly on and AllowNegative off, the pattern is
    /// ^[\d]*[\d]*$, which also matches empty text.
    /// </summary>
    private void SetExpression(){
      string decSep = "";
      string minusSign;
      if ( !m_integerOnly ){
        // The separator is escaped inside its character class, so a one-character "." or "," is
        // taken literally.
        decSep = NumberFormatInfo.CurrentInfo.NumberDecimalSeparator;
      }
      minusSign = "";
      if ( m_allowNegative ){
        minusSign = NumberFormatInfo.CurrentInfo.NegativeSign;
      }
      // Example: AllowNegative true, IntegerOnly false and an en-US culture give
      // ^[-]{0,1}[\d]*[\.]{0,1}[\d]*$, which accepts "-12.5". A part that is off is left out
      // whole, since an empty [] would make the class swallow the characters after it.
      m_validator.ValidationExpression = string.Concat("^", minusSign.Length > 0 ? "[" + minusSign + "]{0,1}" : "",
        @"[\d]*", decSep.Length > 0 ? @"[\" + decSep + "]{0,1}" : "", @"[\d]*$");
    }
    #endregion

    #region Properties
    /// <summary>
    /// Reads the validator's last result, which changes only when Validate runs.
    /// </summary>
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public bool IsValid{
      get{ return m_validator.IsValid; }
    }

    [Category("Misc")]
    [DefaultValue("null")]
    [Description("Sets or returns the ErrorProvider control that displays the error state for the NumericTextBox.")]
    public ErrorProvider ErrorProvider{
      set{ m_validator.ErrorProvider = value; }
      get{ return m_validator.ErrorProvider; }
    }
    [Category("Behavior")]
    [DefaultValue("False")]
    [Description("Sets or returns the flag that allows negative numbers to be entered into the NumericTextBox.")]
    public bool AllowNegative{
      set{ 
        m_allowNegative = value;
        SetExpression();
      }
      get{ return m_allowNegative; }
    }
    [Category("Behavior")]
    [DefaultValue("False")]
    [Description("Sets or returns the flag that allows floating point numbers to be entered into the NumericTextBox.")]
    public bool IntegerOnly{
      set{ 
        m_integerOnly = value;
        SetExpression();
      }
      get{ return m_integerOnly; }
    }
    /// <summary>
    /// Off by default, so text changes alone never update IsValid.
    /// </summary>
    [Category("Behavior")]
    [DefaultValue("False")]
    [Description("Sets or returns the flag that allows validation to occur when text is entered.")]
    public bool ValidateOnChange{
      set{ m_validateOnChange = value; }
      get{ return m_validateOnChange; }
    }    
    #endregion
  
  }
}
