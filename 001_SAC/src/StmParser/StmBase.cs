/*
 * Models a parsed script as blocks of statements that can be loaded from a binary stream, rebuilt
 * from text and printed back. Every statement type turns into execution actions through GetCalc.
 * StmBlock.Load reads StartPos, a statement count, each statement (a type byte then its data) and
 * a successor id. It then calls Seal, which chains every statement's actions into one Execute
 * delegate. A successor id of -1 means none, -2 means the next block follows inline, and any other
 * id indexes into sbs. StmBlockRef names a target block, either by index or through a dynamic
 * value.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace StmParser
{
  
  public abstract class StmBase
  {
    
    public StmBlock bl;
    
    public Script scr;
    
    /// <summary>
    /// A NumberFormatInfo built with new is culture-independent.
    /// </summary>
    internal static NumberFormatInfo NumberFormat;
    
    internal static List<Type> TypeList;
    
    public abstract IEnumerable<Action<ExecutingContext>> GetCalc();
    public abstract void Save( System.IO.BinaryWriter bw);
    public void Init()
    {
    }
    
    public StmBase()
    {
      this.Init();
    }
    
    public static StmBase Load( System.IO.BinaryReader br, StmBlock[] sbs)
    {
      // Type byte 0 is ExprStm, 1 is OperStmBase and 2 is DrctStmBase. Any other value throws.
      byte stmT = br.ReadByte();
      switch (stmT)
      {
        case 0:
          return ExprStm.Load(br, sbs);
          
        case 1:
          return OperStmBase.Load(br, sbs);
          
        case 2:
          return DrctStmBase.Load(br, sbs);
          
        default: 
          throw new InvalidStmTException(stmT);
      }
    }
    
    public virtual IEnumerable<ExprParser.OptExprWrapper> GetAllExprs()
    {
      return new ExprParser.OptExprWrapper[0];
    }
    
    public void ResetExprDelegats()
    {
      foreach (ExprParser.OptExprWrapper op in this.GetAllExprs())
      {
        op.ResetCalc();
      }
    }
    
    public virtual StmBase Optimize( HashSet<string> nvn, HashSet<string> svn)
    {
      return this;
    }
    
    public virtual StmBase FinalOptimize( HashSet<string> nvn, HashSet<string> svn, HashSet<string> ovn)
    {
      return this.Optimize(nvn, svn);
    }
    
    public IEnumerable<ExprParser.OptExprWrapper> FindVarUsages( string vn)
    {
      VarUsageChecker checker = new VarUsageChecker(vn);
      
      // Where is lazy, so the expressions are checked only when the result is enumerated.
      return System.Linq.Enumerable.Where<ExprParser.OptExprWrapper>(this.GetAllExprs(), checker.UsesVar);
    }
    
    public virtual bool DoesRewriteVar( string vn)
    {
      return false;
    }
    
    public static string ObjToStr( object o)
    {
      return ExprParser.OptExprBase.ObjToStr(o);
    }
    
    /// <summary>
    /// Text starting with "!" becomes a directive, a first part containing "=" (such as x=5)
    /// becomes an expression statement, and anything else becomes an operator. par must have at
    /// least one element. A null result gets no bl or scr.
    /// </summary>
    public static StmBase FromString( StmBlock sb, string s, string[] par)
    {
      StmBase stm = null;
      
      if (s.StartsWith("!")) 
      {
        stm = DrctStmBase.FromString(sb, s, par);
      }
      else if (par[0].Contains("=")) 
      {
        stm = new ExprStm(sb, s);
      }
      else
      {
        stm = OperStmBase.FromString(sb, par);
      }
      
      if (stm != null) 
      {
        stm.bl = sb;
        
        stm.scr = sb.scr;
      }
      
      return stm;
    }
    
    public static int NumToInt( object context, double n)
    {
      if (double.IsNaN(n) || double.IsInfinity(n)) 
      throw new ExprParser.CannotConvertToIntException(context, n);
      
      // BigInteger(double) truncates toward zero, so 3.9 gives 3 and -2.5 gives -2. 3e9 passes the
      // NaN check but fails the range check below.
      System.Numerics.BigInteger r = new System.Numerics.BigInteger(n);
      
      if (r < int.MinValue || r > int.MaxValue) 
      throw new ExprParser.CannotConvertToIntException(context, r);
      
      return (int) r;
    }
    
    static StmBase()
    {
      NumberFormat = new NumberFormatInfo();
      
      TypeList = new List<Type>();
    }
  }
  
  
  public abstract class StmBlockRef
  {
    
    public abstract StmBlock GetBlock( StmBlock curr);
    public abstract void Save( System.IO.BinaryWriter bw);
    public void Init()
    {
    }
    
    public StmBlockRef()
    {
      this.Init();
    }
    
    public static StmBlockRef Load( System.IO.BinaryReader br, StmBlock[] sbs)
    {
      byte tp = br.ReadByte();
      switch (tp)
      {
        // Type 1 is followed by an int32 index. -1 leaves Block unset, and any other value outside
        // 0..sbs.Length-1 throws.
        case 1:
          StaticStmBlockRef res = new StaticStmBlockRef();
          
          int id = br.ReadInt32();
          
          if (id != -1) 
          {
            if (id >= 0 && id < sbs.Length) 
            res.Block = sbs[id];
            else 
            throw new InvalidStmBlIdException(id, sbs.Length);
          }
          
          return res;
          
        case 2:
          return new DynamicStmBlockRef(InputSValue.Load(br));
          
        default: 
          throw new InvalidBlRefTException(tp);
      }
    }
    
    public virtual Action<ExecutingContext> GetCalc()
    {
      return null;
    }
    
    public virtual StmBlockRef Optimize( StmBlock bl, HashSet<string> nvn, HashSet<string> svn)
    {
      return this;
    }
    
    public virtual StmBlockRef FinalOptimize( StmBlock bl, HashSet<string> nvn, HashSet<string> svn, HashSet<string> ovn)
    {
      return this;
    }
    
    public virtual IEnumerable<ExprParser.OptExprWrapper> GetAllExprs()
    {
      return new ExprParser.OptExprWrapper[0];
    }
    
    static StmBlockRef()
    {
    }
  }
  
  public sealed class StmBlock
  {
    
    public Script scr;
    
    public string fname;
    
    public string Label;
    
    /// <summary>
    /// When set, GetBodyString prints a "!StartPos" line first.
    /// </summary>
    public bool StartPos;
    
    public List<StmBase> Statements;
    
    /// <summary>
    /// This is the block that control reaches after this one. It is followed while printing until a
    /// labeled block is met.
    /// </summary>
    public StmBlock next;
    
    /// <summary>
    /// This is set by Seal to all statements' actions combined in statement order. It is never null
    /// after sealing.
    /// </summary>
    public Action<ExecutingContext> Execute;
    
    public void InitFields()
    {
      
      if (string.IsNullOrEmpty(this.fname)) 
      this.fname = "";
      
      if (string.IsNullOrEmpty(this.Label)) 
      this.Label = "";
      
      this.StartPos = false;
      this.Statements = new List<StmBase>();
    }
    
    public StmBlock( Script scr)
    {
      
      this.InitFields();
      
      this.scr = scr;
    }
    
    protected internal IEnumerable<Action<ExecutingContext>> GetCalcs(StmBase a)
    {
      return a.GetCalc();
    }
    
    internal static void _EmptyBlockExecute( ExecutingContext ec)
    {
    }
    
    public void Seal()
    {
      
      foreach (StmBase op in this.Statements)
      {
        op.ResetExprDelegats();
      }
      
      // The actions go into one invocation list in statement order. Delegate.Combine returns null
      // for an empty array, which is what the fallback below handles.
      Execute = System.Delegate.Combine(System.Linq.Enumerable.ToArray<System.Delegate>(System.Linq.Enumerable.Cast<System.Delegate>(System.Linq.Enumerable.SelectMany<StmBase, System.Action<ExecutingContext>>(this.Statements, this.GetCalcs)))) as Action<ExecutingContext>;
      
      if (Execute == null) 
      Execute = _EmptyBlockExecute;
    }
    
    public void Load( System.IO.BinaryReader br, StmBlock[] sbs)
    {
      
      this.StartPos = br.ReadBoolean();
      
      int count = br.ReadInt32();
      Statements = new List<StmBase>(count);
      
      for (int i = 0; i < count; i++)
      {
        
        StmBase s = StmBase.Load(br, sbs);
        
        // Each loaded statement is tied to this block and script, as FromString does for parsed
        // ones.
        s.bl = this;
        
        s.scr = scr;
        
        Statements.Add(s);
      }
      
      int id = br.ReadInt32();
      
      if (id != -1) 
      {
        if (id == -2) 
        {
          next = new StmBlock(scr);
          
          // fname is set before Load, so a block stored inline after this one inherits it too.
          next.fname = fname;
          
          // The inline successor is read and sealed recursively before this block is sealed.
          next.Load(br, sbs);
        }
        else if (id >= 0 && id < sbs.Length) 
        next = sbs[id];
        else 
        throw new InvalidStmBlIdException(id, sbs.Length);
      }
      // Seal runs only after every statement is read, so Execute covers them all.
      this.Seal();
    }
    
    public IEnumerable<StmBlockRef> GetAllFRefs()
    {
      StmParser_implementation______.BlockRefEnumerator res = new StmParser_implementation______.BlockRefEnumerator();
      
      res.afp = this;
      return res;
    }
    
    public IEnumerable<StmBase> EnumrNextStms()
    {
      StmParser_implementation______.StmEnumerator res = new StmParser_implementation______.StmEnumerator();
      
      res.agc = this;
      return res;
    }
    
    public string GetBodyString()
    {
      string res = StartPos ? "!StartPos //Const\n" : "";
      
      return res + PABCSystem_implementation______.PABCSystem_implementation______.JoinIntoString<StmBase>(Statements, "\n");
    }
    
    public override string ToString()
    {
      StringBuilder sb = new StringBuilder();
      
      StmBase last = null;
      
      // This concatenates this block with its unlabeled successors, since those cannot be jump
      // targets, and stops at the end or at a labeled block.
      StmBlock cs = this;
      do
      {
        PABCSystem_implementation______.PABCSystem_implementation______.alr(ref sb, cs.GetBodyString());
        
        if (cs.Statements.Count != 0) 
        {
          PABCSystem_implementation______.PABCSystem_implementation______.alr(ref sb, "\n");
          
          last = cs.Statements[cs.Statements.Count - 1];
        }
        
        cs = cs.next;
      }
      while (cs != null && cs.Label == "");
      
      // A call, an empty chain (last is null) or any statement that is not a jump falls through,
      // so an explicit Return or Jump to the next labeled block's path is added.
      if (last is ICallOper || !(last is IContextJumpOper)) 
      {
        if (cs == null) 
        {
          PABCSystem_implementation______.PABCSystem_implementation______.alr(ref sb, "Return //Const");
        }
        else
        {
          string target = Script.GetRelativePath(scr.main_path, cs.fname + cs.Label);
          PABCSystem_implementation______.PABCSystem_implementation______.alr(ref sb, string.Format("Jump \"{0}\" //Const", target));
        }
        PABCSystem_implementation______.PABCSystem_implementation______.alr(ref sb, "\n");
      }
      
      return sb.ToString();
    }
    
    protected internal StmBlock()
    {
      this.InitFields();
    }
    
    public void SaveId( System.IO.BinaryWriter bw)
    {
      // The index written is this block's position in scr.sbs.Values, counting from 0. Loading
      // resolves ids against sbs, so the two orders must agree. First throws if the block is not
      // in the collection.
      IEnumerable<System.Tuple<int, StmBlock>> numbered = PABCSystem_implementation______.PABCSystem_implementation______.Numerate<StmBlock>(scr.sbs.Values, 0);
      
      System.Tuple<int, StmBlock> found = System.Linq.Enumerable.First<System.Tuple<int, StmBlock>>(numbered, (System.Tuple<int, StmBlock> t) => t.Item2 == this);
      
      bw.Write(found.Item1);
    }
    
    static StmBlock()
    {
    }
  }
}
