/*
 * Shows a window for editing the arguments a program is run with: a one-line text box holding the
 * quoted file name plus flags, and four check boxes for the flags !conf, !debug, !lib_m and !supr.
 * The constructor builds the controls and registers the form as ArgBox.HelpForm before creating
 * the check boxes, because each box adds itself to that form. It then runs the form as the
 * application loop, so it returns only once the window closes. When a box is toggled, ResetRes
 * copies all four states into ep and rebuilds the text. ResetPos places the text box and run
 * button below the check boxes and resizes the window.
 */
using System;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using CompArgsData_implementation______;

namespace CompArgsData
{
  
  public class ArgsHelpForm : Form
  {
    
    public MiscData.ExecParams ep;
    
    internal string fname;
    
    internal RichTextBox ResBox;
    
    internal bool done;
    
    internal Button RunButton;
    
    internal Button ResetResButton;
    
    protected internal static string[] CachedArgNames;
    
    public void InitFields()
    {
      
      ep.ic();
      
      if (string.IsNullOrEmpty(this.fname)) 
      this.fname = "";
      
      this.done = false;
    }
    
    internal void ResetPos( int w, int h)
    {
      
      this.ResBox.Left = 10;
      
      this.ResBox.Top = h;
      
      this.RunButton.Left = this.ResBox.Right + 10;
      
      this.RunButton.Top = this.ResBox.Top;
      
      // Width - ClientSize.Width is the frame thickness, so the client area fits the run button
      // plus a 10 px margin. For example, a button ending at 400 with an 8 px frame gives 418,
      // unless w is larger.
      this.Width = PABCSystem.PABCSystem.Max(w, this.RunButton.Right + 10 + (this.Width - this.ClientSize.Width));
      
      // h is the y reached after the last check box, so the window is just tall enough for the
      // result box, a 10 px bottom margin and the frame.
      this.Height = h + this.ResBox.Height + 10 + (this.Height - this.ClientSize.Height);
    }
    
    internal void ResetRes()
    {
      // The names here must match those given to SimpleArgBox in the constructor, or GetBox finds
      // no entry.
      this.ep.help_conf = ArgBox.GetBox("!conf").cb.Checked;
      this.ep.debug = ArgBox.GetBox("!debug").cb.Checked;
      this.ep.lib_mode = ArgBox.GetBox("!lib_m").cb.Checked;
      this.ep.SupprIO = ArgBox.GetBox("!supr").cb.Checked;
      
      // The run button stays disabled while !conf is checked.
      this.RunButton.Enabled = !this.ep.help_conf;
      StringBuilder res_p = new StringBuilder();
      
      // The text is passed to alr piece by piece through res_p: a quote, fname, a quote, then "
      // !name" for each flag that is set, in a fixed order.
      PABCSystem_implementation______.PABCSystem_implementation______.alr(ref res_p, "\"");
      
      PABCSystem_implementation______.PABCSystem_implementation______.alr(ref res_p, this.fname);
      
      PABCSystem_implementation______.PABCSystem_implementation______.alr(ref res_p, "\"");
      
      if (this.ep.help_conf) 
      PABCSystem_implementation______.PABCSystem_implementation______.alr(ref res_p, " !conf");
      
      if (this.ep.debug) 
      PABCSystem_implementation______.PABCSystem_implementation______.alr(ref res_p, " !debug");
      
      if (this.ep.lib_mode) 
      PABCSystem_implementation______.PABCSystem_implementation______.alr(ref res_p, " !lib_m");
      
      if (this.ep.SupprIO) 
      PABCSystem_implementation______.PABCSystem_implementation______.alr(ref res_p, " !supr");
      
      this.ResBox.Text = res_p.ToString();
    }
    
    public ArgsHelpForm( MiscData.ExecParams ep, string fname, string curr_command)
    {
      CompArgsData_implementation______.CommandState state = new CompArgsData_implementation______.CommandState(curr_command);
      
      state.HelpForm = this;
      CompArgsData_implementation______.HelpFormHandlers handlers = new CompArgsData_implementation______.HelpFormHandlers();
      
      handlers.State = state;
      
      this.InitFields();
      
      // This runs before ep is stored, so the !conf box created below always starts unchecked.
      ep.help_conf = false;
      
      handlers.State.HelpForm.ep = ep;
      
      handlers.State.HelpForm.fname = fname;
      
      // This must be set before any SimpleArgBox is created, because their constructors add
      // controls to ArgBox.HelpForm.
      CompArgsData_implementation______.ArgBox.HelpForm = handlers.State.HelpForm;
      
      handlers.State.HelpForm.FormBorderStyle = FormBorderStyle.Fixed3D;
      
      handlers.State.HelpForm.Text = LocaleData.LocaleData.Translate("ArgsHelpFormTitle");
      
      handlers.State.HelpForm.Load += new EventHandler(handlers.OnLoad);
      
      handlers.State.HelpForm.Closing += new System.ComponentModel.CancelEventHandler(handlers.OnClosing);
      
      this.ResBox = new RichTextBox();
      
      handlers.State.HelpForm.Controls.Add(this.ResBox);
      
      this.ResBox.AutoSize = true;
      
      this.ResBox.Multiline = false;
      
      // A monospaced font gives every character the same width, which the text-change handler
      // relies on when it sizes the box from the text length.
      this.ResBox.Font = new Font("Courier New", this.ResBox.Font.Size);
      
      // This flag guards the TextChanged handler against re-entering itself while it rewrites the
      // text, so it is cleared before the handler is attached.
      handlers.ResBoxChanging = false;
      
      this.ResBox.TextChanged += new EventHandler(handlers.OnResBoxTextChanged);
      
      this.RunButton = new Button();
      
      handlers.State.HelpForm.Controls.Add(this.RunButton);
      
      this.RunButton.Text = LocaleData.LocaleData.Translate("RunWithNewArgs");
      
      this.RunButton.AutoSize = true;
      
      this.RunButton.Click += new EventHandler(handlers.OnRunClicked);
      
      // The creation order sets the order of ArgBox.All, and so the top-to-bottom layout of the
      // boxes.
      new CompArgsData_implementation______.SimpleArgBox("!conf", LocaleData.LocaleData.Translate("!conf descr"), ep.help_conf);
      
      new CompArgsData_implementation______.SimpleArgBox("!debug", LocaleData.LocaleData.Translate("!debug descr"), ep.debug);
      
      new CompArgsData_implementation______.SimpleArgBox("!lib_m", LocaleData.LocaleData.Translate("!lib_m descr"), ep.lib_mode);
      
      new CompArgsData_implementation______.SimpleArgBox("!supr", LocaleData.LocaleData.Translate("!supr descr"), ep.SupprIO);
      
      // This blocks until the form closes. Closing without the run button sets done to false, and
      // the closing handler then halts the program.
      Application.Run(handlers.State.HelpForm);
    }
    
    /// <summary>
    /// This constructor creates no controls and does not register the form.
    /// </summary>
    protected internal ArgsHelpForm()
    {
      this.InitFields();
    }
  }
}
