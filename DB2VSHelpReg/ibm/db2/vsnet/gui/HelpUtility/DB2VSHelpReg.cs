/*
 * Command-line tool that registers or unregisters help collections through HelpReg, showing a
 * small progress form. Main parses the arguments and builds the form, and all the work happens
 * inside the constructor: InternalInitialization runs the registration, closes the form, and
 * writes the HelpReg log and any errors to HelpReg's log file. No message loop is started, so the
 * form is visible only while registration runs in verbose mode. CNLS.loadString returns its
 * argument unchanged, so the user sees message keys rather than translated text.
 */
using System;
using System.IO;
using System.Globalization;
using System.ComponentModel;
using System.Resources;
using System.Windows.Forms;

namespace ibm.db2.vsnet.gui.HelpUtility {
  /// <summary>
  /// Form that registers or unregisters the help collections.
  /// </summary>
  public class DB2VSHelpReg : Form {

  /// <summary>
  /// Created once per form in InternalInitialization and handed the form's progress bar and label.
  /// </summary>
  private HelpReg m_HelpRegHandler;

  #region Private Fields
  private ProgressBar HelpRegProgressBar = null;
  private Label HelpProgLabel = null;  
	private System.ComponentModel.Container components = null;
  #endregion
  public DB2VSHelpReg(string xmlInputFileName, bool register, string language) {
    InternalInitialization(xmlInputFileName, register, language, false);
  }

  public DB2VSHelpReg(string xmlInputFileName, bool register, string language, bool verbose) {
    InternalInitialization(xmlInputFileName, register, language, verbose);  
  }

  public void InternalInitialization(string xmlInputFileName, bool register, string language, bool verbose) {
  	InitializeComponent();
    if (language == null) {
      // With no language given, the UI culture name is used, e.g. "de-DE".
      language = CultureInfo.CurrentUICulture.ToString();
    }  
    CNLS.SetLocale(language);

    if (verbose) {
      // The form needs to be displayed before the calls to Help Installer
      this.Show();           
    }

    // Register or UnRegister runs synchronously here, before the constructor returns.
    this.m_HelpRegHandler = new HelpReg(xmlInputFileName, HelpRegProgressBar, HelpProgLabel, language, verbose);
    if (register) {
      m_HelpRegHandler.Register();   
    } else {
      m_HelpRegHandler.UnRegister();
    }
    String errors = this.m_HelpRegHandler.Errors; // Do this here as the close event will clear this value out
    this.Close();
    if (errors != null) {
      // The errors are prefixed with a heading before they are shown in verbose mode, and then
      // with a divider for the log. A null errors value adds nothing to the log text.
      errors = CNLS.loadString("HLP_FIX_THE_PROBLEMS") + "\r\n\r\n" + errors;
      if (verbose) {
        MessageBox.Show (errors, CNLS.loadString("HLP_FIX_TITLE"));     
      }
      errors = CNLS.loadString("HLP_DIVIDER") + "\r\n\r\n" + errors ;
    }
    String log = this.m_HelpRegHandler.LogString;
    WriteToTheFile(this.m_HelpRegHandler.HelpLogFullFileName, log + errors);
  }

  private String WriteToTheFile(String fileName, string content) {
	  // A null or blank file name means nothing is written. Write failures are swallowed, so
	  // logging never stops the tool, and an existing file is overwritten.
	  if (fileName == null || fileName.Trim() == "") {
		  return content;
	  }
	  try {
		  using (FileStream fs = new FileStream(fileName, FileMode.Create, FileAccess.Write)) {
			  StreamWriter fswriter = new StreamWriter(fs);
			  fswriter.Write (content);
			  fswriter.Close();
		  }
	  }  catch (Exception) {
	  }
	  return content;
  }
  protected override void Dispose( bool disposing ) {
    if( disposing )
    {
    if (components != null) { 
      components.Dispose();
      }
    }
    base.Dispose( disposing );
  }
  #region Windows Form Designer generated code
  /// <summary>
  /// Required method for Designer support - do not modify
  /// the contents of this method with the code editor.
  /// </summary>
  private void InitializeComponent() {
    	System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(DB2VSHelpReg));
    this.HelpRegProgressBar = new System.Windows.Forms.ProgressBar();
    this.HelpProgLabel = new System.Windows.Forms.Label();
    this.SuspendLayout();
    // 
    // HelpRegProgressBar
    // 
    this.HelpRegProgressBar.Location = new System.Drawing.Point(8, 40);
    this.HelpRegProgressBar.Name = "HelpRegProgressBar";
    this.HelpRegProgressBar.Size = new System.Drawing.Size(376, 16);
    this.HelpRegProgressBar.TabIndex = 0;
    // 
    // HelpProgLabel
    // 
    this.HelpProgLabel.Location = new System.Drawing.Point(8, 8);
    this.HelpProgLabel.Name = "HelpProgLabel";
    this.HelpProgLabel.Size = new System.Drawing.Size(376, 24);
    this.HelpProgLabel.TabIndex = 1;
    // 
    // DB2VSHelpReg
    // 
    this.ClientSize = new System.Drawing.Size(392, 64);
    this.Controls.Add(this.HelpRegProgressBar);
    this.Controls.Add(this.HelpProgLabel);
    this.Name = "DB2VSHelpReg";
    this.ResumeLayout(false);
  }
  #endregion
  [STAThread] 
  private static void Main(String[] args) {
    String xmlInputFileName = null;
    bool register = true;
    String language=null;
    bool verbose = false;

      // args[0] is the XML input file, and it is passed on as null when there are no arguments.
      if (args != null && args.Length != 0) {
        xmlInputFileName = args[0];
        if (args.Length > 1) {
          String str = args[1].ToLower();
          // Only the second argument must be a known switch. Later arguments are matched in the
          // loop below.
          if (!str.Equals("-r") && !str.Equals("-u") && !str.Equals ("-l") && !str.Equals ("-v")) {
            MessageBox.Show (CNLS.loadString("ERR_INVALID_SWITCH"), CNLS.loadString("ERR_TITLE_ERROR"));
            return;
          }
          // -r and -u set the mode (the last one wins), and -v turns on verbose. Any other token
          // that has a following argument takes that argument as the language, so "help.xml -u -l
          // fr-FR" unregisters in fr-FR.
          for (int i = 1; i < args.Length; i++) {
	          str = args[i];
	          if (str.ToLower().Equals("-r") || str.ToLower().Equals("-u")) {
		          register = !str.ToLower().Equals("-u");
	          }
	          else if (str.ToLower().Equals ("-v")) {
              verbose = true;
            }
            else if (args.Length > i+1) {
   		        language = (args[i+1]);
  		        i++;
	          }
          }
        } 
      }
      new DB2VSHelpReg (xmlInputFileName, register, language, verbose);
  }
}

internal class CNLS {
  public CNLS() {
  }
  public static string loadString(String s) {
    return s;
  }
  public static void SetLocale(String language) {
    language = language;
  }
}
}
