/*
 * Supports the argument form: a static registry of named check boxes, plus the event handlers that
 * keep the text box, the check boxes and the form's ep in step. Each ArgBox adds a check box and a
 * "?" description field with a tooltip to the shared HelpForm, then appends (name, box) to All.
 * Toggling any box calls HelpForm.ResetRes. When the text is edited, the handler parses the
 * arguments back and sets the boxes, which in turn rewrite the text. OnRunClicked clears the
 * static registry and closes the form, and OnClosing halts unless that happened.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using System.Windows.Forms;

namespace CompArgsData_implementation______
{
  
  public class NameMatcher
  {
    
    public string name;
    
    public void EnsureName()
    {
      
      if (string.IsNullOrEmpty(this.name)) 
      this.name = "";
    }
    
    public NameMatcher( string _name)
    {
      
      this.EnsureName();
      
      this.name = _name;
    }
    
    public bool MatchesName(System.Tuple<string, ArgBox> a)
    {
      return a.Item1 == this.name;
    }
    
    protected internal NameMatcher()
    {
      this.EnsureName();
    }
  }
  
  public abstract class ArgBox
  {
    
    internal static CompArgsData.ArgsHelpForm HelpForm;
    
    internal static List<System.Tuple<string, ArgBox>> All;
    
    internal CheckBox cb;
    
    internal TextBox DescrBox;
    
    public void Prepare()
    {
    }
    
    internal static ArgBox GetBox( string name)
    {
      NameMatcher matcher = new NameMatcher(name);
      // List.Find returns null when no pair has this exact name, so reading Item2 then throws.
      // Callers must pass a registered name.
      return All.Find(matcher.MatchesName).Item2;
    }
    
    /// <summary>
    /// The check box goes at x=10 and the current y, with its description 5 px to its right and 3
    /// px lower. y advances by the check box height and max_x keeps the widest right edge seen.
    /// </summary>
    internal virtual void UpdatePos( ref int y, ref int max_x)
    {
      this.cb.Left = 10;
      
      this.cb.Top = y;
      
      this.DescrBox.Left = this.cb.Right + 5;
      
      this.DescrBox.Top = this.cb.Top + 3;
      
      y = y + this.cb.Height;
      
      max_x = PABCSystem.PABCSystem.Max(max_x, this.DescrBox.Right);
    }
    
    /// <summary>
    /// Layout starts at y=10 with a minimum width of 300 and a 10 px gap after each box. For
    /// example, two 17 px boxes give y = 10→27→37→54→64, so the result box is placed at top 64.
    /// </summary>
    internal static void UpdatePosAll()
    {
      int y = 10;
      
      int max_x = 300;
      
      foreach (System.Tuple<string, ArgBox> tp in All)
      {
        tp.Item2.UpdatePos(ref y, ref max_x);
        
        y += 10;
      }
      
      HelpForm.ResetPos(max_x + 10 + (HelpForm.Width - HelpForm.ClientSize.Width), y);
    }
    
    internal virtual void UpdateValue()
    {
      HelpForm.ResetRes();
    }
    
    internal ArgBox( string name, string descr, bool active)
    {
      this.Prepare();
      
      this.cb = new CheckBox();
      
      this.cb.Text = name;
      
      this.cb.AutoSize = true;
      
      this.cb.Checked = active;
      
      // This also fires when code sets Checked, as the text handler does, so every change rebuilds
      // the result text.
      this.cb.CheckedChanged += new EventHandler((object sender, EventArgs e) =>
      {
        this.UpdateValue();
      });
      
      HelpForm.Controls.Add(this.cb);
      
      this.DescrBox = new TextBox();
      
      this.DescrBox.Text = "?";
      
      this.DescrBox.Cursor = HelpForm.Cursor;
      
      this.DescrBox.BorderStyle = BorderStyle.None;
      
      this.DescrBox.ReadOnly = true;
      
      this.DescrBox.AutoSize = true;
      
      HelpForm.Controls.Add(this.DescrBox);
      
      ToolTip ti = new ToolTip();
      
      // AutomaticDelay also resets the other delays, so AutoPopDelay must be set after it to keep
      // the tooltip visible for about 32 seconds.
      ti.AutomaticDelay = 0;
      
      ti.AutoPopDelay = 32767;
      
      ti.SetToolTip(this.DescrBox, descr);
      
      // Registration is last, so GetBox finds only boxes whose controls already exist.
      PABCSystem_implementation______.PABCSystem_implementation______.alr<System.Tuple<string, ArgBox>>(All, System.Tuple.Create<string, ArgBox>(name, this));
    }
    
    protected internal ArgBox()
    {
      this.Prepare();
    }
    
    static ArgBox()
    {
      All = new List<System.Tuple<string, ArgBox>>();
    }
  }
  
  public class SimpleArgBox : ArgBox
  {
    
    public void Initialize()
    {
    }
    
    internal SimpleArgBox( string name, string descr, bool active) : base(name,descr,active)
    {
      this.Initialize();
    }
    
    protected internal SimpleArgBox()
    {
      this.Initialize();
    }
  }
  
  public class CommandState
  {
    
    public string curr_command;
    
    public CompArgsData.ArgsHelpForm HelpForm;
    
    public void EnsureCommand()
    {
      
      if (string.IsNullOrEmpty(this.curr_command)) 
      this.curr_command = "";
    }
    
    public CommandState( string _curr_command)
    {
      
      this.EnsureCommand();
      
      this.curr_command = _curr_command;
    }
    
    protected internal CommandState()
    {
      this.EnsureCommand();
    }
  }
  
  public class HelpFormHandlers
  {
    
    public CommandState State;
    
    public bool ResBoxChanging;
    
    public void Setup()
    {
    }
    
    public HelpFormHandlers()
    {
      this.Setup();
    }
    
    public void OnLoad( object sender, EventArgs e)
    {
      RichTextBox resBox = this.State.HelpForm.ResBox;
      
      string command = this.State.curr_command;
      
      // The command shown at first has the space-prefixed quoted !conf argument taken out through
      // Remove.
      string[] removed = new string[] { " \"!conf\"" };
      
      resBox.Text = PABCSystem_implementation______.PABCSystem_implementation______.Remove(command, removed);
      resBox.SelectionStart = resBox.Text.Length;
    }
    
    public void OnClosing( object sender, CancelEventArgs e)
    {
      if (!this.State.HelpForm.done) 
      PABCSystem.PABCSystem.Halt();
    }
    
    public void OnResBoxTextChanged( object sender, EventArgs e)
    {
      // Nested TextChanged calls, caused by the rewrite below, stop at the guard. The second pass
      // re-measures and re-parses the rewritten canonical text.
      for (int i = 1; i <= 2; i++)
      {
        if (this.ResBoxChanging) break;
        
        this.ResBoxChanging = true;
        
        RichTextBox resBox = this.State.HelpForm.ResBox;
        
        using (System.Drawing.Graphics g = resBox.CreateGraphics())
        resBox.Size = g.MeasureString(PABCSystem.PABCSystem.alm('W', resBox.Text.Length + 1), resBox.Font).ToSize();
        
        // This adds one thirtieth as slack, so a 300 px width becomes 310.
        resBox.Width = resBox.Width + resBox.Width / 30;
        
        try
        {
          StringBuilder ss = new StringBuilder();
          // This walks backwards from the caret until a '!' is included or the start is reached.
          // With text "f" !deb and the caret at the end, ss becomes "!deb", which is used to put
          // the caret back after the rewrite.
          int q = resBox.SelectionStart + 1;
          while (q > 1)
          {
            q--;
            
            ss.Insert(0, resBox.Text[q - 1]);
            
            if (ss[0] == '!') 
            break;
          }
          
          // The first split element is the quoted file name, so it is skipped. If parsing throws
          // _CompArgException, the boxes and text stay as the user typed them.
          MiscData.ExecParams ep = CompArgsData.CompArgsData.ParseArgs(System.Linq.Enumerable.Skip<string>(ExprParser_implementation______.ExprParser_implementation______.SmartSplit(resBox.Text, " ", -1), 1));
          this.State.HelpForm.ep = ep;
          // Setting these check boxes fires ResetRes, which rewrites the text in canonical form
          // (and HelpForm.ep from the boxes set so far, so the parsed values are kept in ep).
          // The caret is then restored below.
          ArgBox.GetBox("!conf").cb.Checked = ep.help_conf;
          ArgBox.GetBox("!debug").cb.Checked = ep.debug;
          ArgBox.GetBox("!lib_m").cb.Checked = ep.lib_mode;
          ArgBox.GetBox("!supr").cb.Checked = ep.SupprIO;
          
          // The caret counts as lost if it sits at 0 after the rewrite. It is then placed after
          // the last match of the remembered fragment, or at the end of the text if there is no
          // match.
          if (resBox.SelectionStart == 0) 
          {
            int p = resBox.Text.LastIndexOf(ss.ToString());
            
            if (p == -1) 
            resBox.SelectionStart = resBox.Text.Length;
            else 
            resBox.SelectionStart = p + ss.Length;
          }
        }
        
        catch (CompArgsData._CompArgException)
        {
        }
        // Layout is refreshed even after a parse error, because the box size changed above.
        ArgBox.UpdatePosAll();
        
        this.ResBoxChanging = false;
      }
    }
    
    public void OnRunClicked( object sender, EventArgs e)
    {
      
      // The statics are reset so that a later ArgsHelpForm starts with an empty registry. done is
      // set so that closing does not halt.
      ArgBox.HelpForm = null;
      
      ArgBox.All = new List<System.Tuple<string, ArgBox>>();
      
      this.State.HelpForm.done = true;
      
      this.State.HelpForm.Close();
    }
  }
}
