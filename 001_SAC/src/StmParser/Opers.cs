/*
 * Defines script statements that read the keyboard, read or set the mouse cursor, or jump to
 * another block, plus two small holders that run optimizer passes over statements. Each statement
 * first goes through Optimize or FinalOptimize, which may swap it for a constant-key form, a
 * constant mouse form, or a direct link from the owning block to the jump target. Save writes the
 * statement as base data, two leading bytes and its fields, and the matching Load reads those
 * fields back in the same order. GetCalc then yields the actions run against an ExecutingContext.
 * The key and mouse statements pick their input source once, in GetCalc: the User32 calls, or
 * SupprIO's key array and mouse fields when the script has a SupprIO.
 */
namespace StmParser
{
    using System.Security;
    using System.Resources;
    using System.Runtime;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    
    
    /// <summary>
    /// Key-down test for a key code that is fixed at optimize time. When OperGetKey.Simplify builds
    /// it, the code has already been checked to lie in 1..254, so no range check is repeated here.
    /// </summary>
    public sealed class OperConstGetKey : OperStmBase
    {
        
        /// <summary>
        /// Virtual key code. It is passed straight to GetKeyState, or used as the index into
        /// SupprIO.ks.
        /// </summary>
        public byte KeyCode;
        
        /// <summary>
        /// Name of the script variable that receives 1 or 0.
        /// </summary>
        public string vname;
        
        /// <summary>
        /// Win32 key state query declared with a byte result. The statements in this file test only
        /// bit 128 or bit 1 of that byte.
        /// </summary>
        [DllImport("User32.dll")]
        public static extern byte GetKeyState(byte nVirtKey);
        
        /// <summary>
        /// Replaces a null name with an empty string, so Save and ToString have a string to write
        /// even before a name is assigned.
        /// </summary>
        public void EnsureVarName()
        {
            if ((this.vname == null))
            {
                this.vname = "";
            }
        }
        
        /// <summary>
        /// Used by Load, which fills KeyCode and vname from the stream. The bl and scr fields are
        /// not set by this constructor.
        /// </summary>
        protected internal OperConstGetKey()
        :
                base()
        {
            this.EnsureVarName();
        }
        
        /// <summary>
        /// Reads KeyCode, then vname, mirroring the order in which Save writes them after its
        /// leading bytes. Changing one method without the other breaks reading saved scripts.
        /// </summary>
        public static OperStmBase Load(System.IO.BinaryReader br)
        {
            OperConstGetKey result = new OperConstGetKey();
            result.KeyCode = br.ReadByte();
            result.vname = br.ReadString();
            return result;
        }
        
        /// <summary>
        /// Takes the script from the owning block. Its SupprIO later decides in GetCalc whether the
        /// live keyboard or SupprIO.ks is read.
        /// </summary>
        public OperConstGetKey(byte kk, string vname, StmBlock bl)
        :
                base()
        {
            this.EnsureVarName();
            this.KeyCode = kk;
            this.vname = vname;
            this.bl = bl;
            this.scr = bl.scr;
        }
        
        /// <summary>
        /// The key code is already constant, so the statement keeps itself and only does name
        /// bookkeeping. vname is added to nvn and removed from svn, and it is removed from ovn when
        /// the als check on ovn passes. Optimize passes null for ovn.
        /// </summary>
        public StmBase Simplify(System.Collections.Generic.HashSet<string> nvn, System.Collections.Generic.HashSet<string> svn, System.Collections.Generic.HashSet<string> ovn)
        {
            StmBase result = this;
            nvn.Add(this.vname);
            svn.Remove(this.vname);
            if (PABCSystem_implementation______.PABCSystem_implementation______.als<string>(ovn, ((System.Collections.Generic.HashSet<string>)(null))))
            {
                ovn.Remove(this.vname);
            }
            return result;
        }
        
        /// <summary>
        /// First pass: no outer-name set is given, so only nvn and svn change.
        /// </summary>
        public override StmBase Optimize(System.Collections.Generic.HashSet<string> nvn, System.Collections.Generic.HashSet<string> svn)
        {
            return this.Simplify(nvn, svn, null);
        }
        
        /// <summary>
        /// Final pass: the same bookkeeping, with ovn also passed through.
        /// </summary>
        public override StmBase FinalOptimize(System.Collections.Generic.HashSet<string> nvn, System.Collections.Generic.HashSet<string> svn, System.Collections.Generic.HashSet<string> ovn)
        {
            return this.Simplify(nvn, svn, ovn);
        }
        
        /// <summary>
        /// After the base data, writes the byte pair 3, 130 ahead of the fields. Each statement
        /// class in this file writes a different pair here.
        /// </summary>
        public override void Save(System.IO.BinaryWriter bw)
        {
            base.Save(bw);
            bw.Write(((byte)(3)));
            bw.Write(((byte)(130)));
            bw.Write(this.KeyCode);
            bw.Write(this.vname);
        }
        
        /// <summary>
        /// Sets vname to 1 when bit 128 of the returned state byte is set, otherwise to 0. For
        /// example, a byte of 0x80 gives 1 and 0x01 gives 0.
        /// </summary>
        internal void Calc(ExecutingContext ec)
        {
            ec.SetVar(this.vname, ((((OperConstGetKey.GetKeyState(this.KeyCode) & 128) != 0)
                        ?
                        1d
                        :
                        0d)));
        }
        
        /// <summary>
        /// Same test, but read from SupprIO.ks at index KeyCode instead of from the live keyboard.
        /// </summary>
        internal void CalcSuppr(ExecutingContext ec)
        {
            ec.SetVar(this.vname, ((((ec.OwnerScript.SupprIO.ks[this.KeyCode] & 128) != 0)
                        ?
                        1d
                        :
                        0d)));
        }
        
        /// <summary>
        /// The input source is chosen here, once, from scr.SupprIO at the time the actions are
        /// built, not on every run. A single action is enough because the key code needs no
        /// evaluation.
        /// </summary>
        public override System.Collections.Generic.IEnumerable<System.Action<ExecutingContext>> GetCalc()
        {
            System.Action<ExecutingContext>[] result = new System.Action<ExecutingContext>[1];
            result[0] = ((this.scr.SupprIO != null) ? new System.Action<ExecutingContext>(this.CalcSuppr) : new System.Action<ExecutingContext>(this.Calc));
            return result;
        }
        
        /// <summary>
        /// The //Const suffix tells this text apart from the dynamic OperGetKey text, which
        /// otherwise reads the same.
        /// </summary>
        public override string ToString()
        {
            return string.Format("GetKey {0} {1} //Const", this.KeyCode, this.vname);
        }
        
        static OperConstGetKey()
        {
        }
    }
    
    /// <summary>
    /// Same as OperConstGetKey, but tests bit 1 of the key state, the bit Win32 uses for a key's
    /// toggle state. OperGetKeyTrigger.Simplify builds it from a static key code already checked to
    /// lie in 1..254.
    /// </summary>
    public sealed class OperConstGetKeyTrigger : OperStmBase
    {
        
        public byte KeyCode;
        
        public string vname;
        
        [DllImport("User32.dll")]
        public static extern byte GetKeyState(byte nVirtKey);
        
        public void EnsureVarName()
        {
            if ((this.vname == null))
            {
                this.vname = "";
            }
        }
        
        protected internal OperConstGetKeyTrigger()
        :
                base()
        {
            this.EnsureVarName();
        }
        
        /// <summary>
        /// Reads KeyCode, then vname, the same order in which Save writes them after the pair 3,
        /// 131.
        /// </summary>
        public static OperStmBase Load(System.IO.BinaryReader br)
        {
            OperConstGetKeyTrigger result = new OperConstGetKeyTrigger();
            result.KeyCode = br.ReadByte();
            result.vname = br.ReadString();
            return result;
        }
        
        public OperConstGetKeyTrigger(byte kk, string vname, StmBlock bl)
        :
                base()
        {
            this.EnsureVarName();
            this.KeyCode = kk;
            this.vname = vname;
            this.bl = bl;
            this.scr = bl.scr;
        }
        
        /// <summary>
        /// Only name bookkeeping: vname goes into nvn, out of svn, and out of ovn when the als
        /// check passes.
        /// </summary>
        public StmBase Simplify(System.Collections.Generic.HashSet<string> nvn, System.Collections.Generic.HashSet<string> svn, System.Collections.Generic.HashSet<string> ovn)
        {
            StmBase result = this;
            nvn.Add(this.vname);
            svn.Remove(this.vname);
            if (PABCSystem_implementation______.PABCSystem_implementation______.als<string>(ovn, ((System.Collections.Generic.HashSet<string>)(null))))
            {
                ovn.Remove(this.vname);
            }
            return result;
        }
        
        public override StmBase Optimize(System.Collections.Generic.HashSet<string> nvn, System.Collections.Generic.HashSet<string> svn)
        {
            return this.Simplify(nvn, svn, null);
        }
        
        public override StmBase FinalOptimize(System.Collections.Generic.HashSet<string> nvn, System.Collections.Generic.HashSet<string> svn, System.Collections.Generic.HashSet<string> ovn)
        {
            return this.Simplify(nvn, svn, ovn);
        }
        
        public override void Save(System.IO.BinaryWriter bw)
        {
            base.Save(bw);
            bw.Write(((byte)(3)));
            bw.Write(((byte)(131)));
            bw.Write(this.KeyCode);
            bw.Write(this.vname);
        }
        
        /// <summary>
        /// Sets vname to 1 when the low bit of the state byte is set. For example, 0x81 gives 1 and
        /// 0x80 gives 0; bit 128 plays no part.
        /// </summary>
        internal void Calc(ExecutingContext ec)
        {
            ec.SetVar(this.vname, ((((OperConstGetKeyTrigger.GetKeyState(this.KeyCode) & 1) != 0)
                        ?
                        1d
                        :
                        0d)));
        }
        
        internal void CalcSuppr(ExecutingContext ec)
        {
            // Reads the same low bit from SupprIO.ks, indexed by the stored key code.
            ec.SetVar(this.vname, ((((ec.OwnerScript.SupprIO.ks[this.KeyCode] & 1) != 0)
                        ?
                        1d
                        :
                        0d)));
        }
        
        /// <summary>
        /// Binds the live or SupprIO read once, as in OperConstGetKey.
        /// </summary>
        public override System.Collections.Generic.IEnumerable<System.Action<ExecutingContext>> GetCalc()
        {
            System.Action<ExecutingContext>[] result = new System.Action<ExecutingContext>[1];
            result[0] = ((this.scr.SupprIO != null) ? new System.Action<ExecutingContext>(this.CalcSuppr) : new System.Action<ExecutingContext>(this.Calc));
            return result;
        }
        
        public override string ToString()
        {
            return string.Format("GetKeyTrigger {0} {1} //Const", this.KeyCode, this.vname);
        }
        
        static OperConstGetKeyTrigger()
        {
        }
    }
    
    /// <summary>
    /// Moves the cursor to coordinates given by two number inputs. With a SupprIO, it stores them
    /// in SupprIO.mX and mY instead.
    /// </summary>
    public sealed class OperMousePos : OperStmBase
    {
        
        /// <summary>
        /// Horizontal target. Calc reads its res, so the calc action for x has to run first.
        /// </summary>
        public InputNValue x;
        
        public InputNValue y;
        
        [DllImport("User32.dll")]
        public static extern void SetCursorPos(int x, int y);
        
        public void InitPosition()
        {
        }
        
        protected internal OperMousePos()
        :
                base()
        {
            this.InitPosition();
        }
        
        public static OperStmBase Load(System.IO.BinaryReader br)
        {
            OperMousePos result = new OperMousePos();
            result.x = InputNValue.Load(br);
            result.y = InputNValue.Load(br);
            return result;
        }
        
        /// <summary>
        /// Needs at least three tokens: par[1] and par[2] become the x and y inputs, and par[0] is
        /// not read. For example, two tokens throw InsufficientStmParamCount.
        /// </summary>
        public OperMousePos(StmBlock sb, string[] par)
        :
                base()
        {
            this.InitPosition();
            if ((par.Length < 3))
            {
                throw new InsufficientStmParamCount(scr, 3, par);
            }
            this.x = new DInputNValue(par[1]);
            this.y = new DInputNValue(par[2]);
        }
        
        /// <summary>
        /// Used by Simplify to rebuild the statement around newly optimized coordinates within the
        /// same block.
        /// </summary>
        public OperMousePos(InputNValue x, InputNValue y, StmBlock bl)
        :
                base()
        {
            this.InitPosition();
            this.x = x;
            this.y = y;
            this.bl = bl;
            this.scr = bl.scr;
        }
        
        /// <summary>
        /// When both coordinates come back static, folds the statement into OperConstMousePos with
        /// both values passed through NumToInt; for example, static 100 and 200 become a constant
        /// move to (100, 200). If only one coordinate is static, the statement stays in this class.
        /// It returns itself when both optimized operands compare equal to the current ones,
        /// otherwise it builds a new statement.
        /// </summary>
        public StmBase Simplify(InputNValue nx, InputNValue ny)
        {
            if (((nx is SInputNValue)
                        && (ny is SInputNValue)))
            {
                return new OperConstMousePos(StmBase.NumToInt(null, nx.res), StmBase.NumToInt(null, ny.res), this.bl);
            }
            if ((this.x == nx)
                        && (this.y == ny))
            {
                return this;
            }
            return new OperMousePos(nx, ny, this.bl);
        }
        
        /// <summary>
        /// C# evaluates the arguments left to right, so x is optimized before y, and any name set
        /// changes from x are in place when y is optimized.
        /// </summary>
        public override StmBase Optimize(System.Collections.Generic.HashSet<string> nvn, System.Collections.Generic.HashSet<string> svn)
        {
            return this.Simplify(this.x.Optimize(nvn, svn), this.y.Optimize(nvn, svn));
        }
        
        public override StmBase FinalOptimize(System.Collections.Generic.HashSet<string> nvn, System.Collections.Generic.HashSet<string> svn, System.Collections.Generic.HashSet<string> ovn)
        {
            // Same order in the final pass, with ovn passed to both coordinates.
            return this.Simplify(this.x.FinalOptimize(nvn, svn, ovn), this.y.FinalOptimize(nvn, svn, ovn));
        }
        
        public override System.Collections.Generic.IEnumerable<ExprParser.OptExprWrapper> GetAllExprs()
        {
            return PABCSystem_implementation______.PABCSystem_implementation______.alt<ExprParser.OptExprWrapper>(this.x.GetAllExprs(), this.y.GetAllExprs());
        }
        
        /// <summary>
        /// Writes the pair 3, 1, then each coordinate's own serialized form. Load reads x, then y,
        /// in that same order.
        /// </summary>
        public override void Save(System.IO.BinaryWriter bw)
        {
            base.Save(bw);
            bw.Write(((byte)(3)));
            bw.Write(((byte)(1)));
            this.x.Save(bw);
            this.y.Save(bw);
        }
        
        /// <summary>
        /// Converts both res values with NumToInt and passes them to SetCursorPos. It depends on
        /// the coordinate actions from GetCalc having already run in this pass.
        /// </summary>
        internal void Calc(ExecutingContext ec)
        {
            OperMousePos.SetCursorPos(StmBase.NumToInt(null, this.x.res), StmBase.NumToInt(null, this.y.res));
        }
        
        /// <summary>
        /// Stores the position in SupprIO instead of moving the real cursor.
        /// OperGetMousePos.CalcSuppr reads these same fields back.
        /// </summary>
        internal void CalcSuppr(ExecutingContext ec)
        {
            ec.OwnerScript.SupprIO.mX = StmBase.NumToInt(null, this.x.res);
            ec.OwnerScript.SupprIO.mY = StmBase.NumToInt(null, this.y.res);
        }
        
        /// <summary>
        /// The order of the actions matters: the x and y actions come first, so their res values
        /// are current when the third action reads them.
        /// </summary>
        public override System.Collections.Generic.IEnumerable<System.Action<ExecutingContext>> GetCalc()
        {
            System.Action<ExecutingContext>[] result = new System.Action<ExecutingContext>[3];
            result[0] = this.x.GetCalc();
            result[1] = this.y.GetCalc();
            result[2] = ((this.scr.SupprIO != null) ? new System.Action<ExecutingContext>(this.CalcSuppr) : new System.Action<ExecutingContext>(this.Calc));
            return result;
        }
        
        public override string ToString()
        {
            return string.Format("MousePos {0} {1}", this.x, this.y);
        }
        
        static OperMousePos()
        {
        }
    }
    
    /// <summary>
    /// Key-down test whose key code is an expression evaluated at run time. Optimization turns it
    /// into OperConstGetKey once the code is found to be static.
    /// </summary>
    public sealed class OperGetKey : OperStmBase
    {
        
        /// <summary>
        /// Expression for the key code. Its value must convert to 1..254, or Simplify or Calc
        /// throws InvalidKeyCodeException.
        /// </summary>
        public InputNValue KeyCode;
        
        public string vname;
        
        [DllImport("User32.dll")]
        public static extern byte GetKeyState(byte nVirtKey);
        
        public void EnsureVarName()
        {
            if ((this.vname == null))
            {
                this.vname = "";
            }
        }
        
        protected internal OperGetKey()
        :
                base()
        {
            this.EnsureVarName();
        }
        
        public static OperStmBase Load(System.IO.BinaryReader br)
        {
            OperGetKey result = new OperGetKey();
            result.KeyCode = InputNValue.Load(br);
            result.vname = br.ReadString();
            return result;
        }
        
        /// <summary>
        /// Needs at least three tokens: par[1] is the key code expression and par[2] is the target
        /// variable name.
        /// </summary>
        public OperGetKey(StmBlock sb, string[] par)
        :
                base()
        {
            this.EnsureVarName();
            if ((par.Length < 3))
            {
                throw new InsufficientStmParamCount(scr, 3, par);
            }
            this.KeyCode = new DInputNValue(par[1]);
            this.vname = par[2];
        }
        
        /// <summary>
        /// Takes no variable name, so callers assign vname afterwards, as Simplify does with an
        /// object initializer. Without that, vname would stay empty.
        /// </summary>
        public OperGetKey(InputNValue kk, StmBlock bl)
        :
                base()
        {
            this.EnsureVarName();
            this.KeyCode = kk;
            this.bl = bl;
            this.scr = bl.scr;
        }
        
        /// <summary>
        /// A static key code is range-checked during optimization, so an out-of-range constant
        /// fails then rather than at run time. For example, 65 becomes OperConstGetKey with byte
        /// 65, while 0 or 255 throws InvalidKeyCodeException. A dynamic code keeps this statement,
        /// or wraps the new expression with vname copied over. When nothing throws, vname is then
        /// recorded as written in every case.
        /// </summary>
        public StmBase Simplify(InputNValue nkk, System.Collections.Generic.HashSet<string> nvn, System.Collections.Generic.HashSet<string> svn, System.Collections.Generic.HashSet<string> ovn)
        {
            StmBase result;
            if ((nkk is SInputNValue))
            {
                int kk = StmBase.NumToInt(null, nkk.res);
                if (((kk < 1)
                            || (kk > 254)))
                {
                    throw new InvalidKeyCodeException(this.scr, kk);
                }
                result = new OperConstGetKey(((byte)(kk)), this.vname, this.bl);
            }
            else
            {
                if ((this.KeyCode == nkk))
                {
                    result = this;
                }
                else
                {
                    result = new OperGetKey(nkk, this.bl) { vname = this.vname };
                }
            }
            nvn.Add(this.vname);
            svn.Remove(this.vname);
            if (PABCSystem_implementation______.PABCSystem_implementation______.als<string>(ovn, ((System.Collections.Generic.HashSet<string>)(null))))
            {
                ovn.Remove(this.vname);
            }
            return result;
        }
        
        public override StmBase Optimize(System.Collections.Generic.HashSet<string> nvn, System.Collections.Generic.HashSet<string> svn)
        {
            // Optimizes the key expression first, then hands the result to Simplify with no
            // outer-name set.
            return this.Simplify(this.KeyCode.Optimize(nvn, svn), nvn, svn, null);
        }
        
        public override StmBase FinalOptimize(System.Collections.Generic.HashSet<string> nvn, System.Collections.Generic.HashSet<string> svn, System.Collections.Generic.HashSet<string> ovn)
        {
            return this.Simplify(this.KeyCode.FinalOptimize(nvn, svn, ovn), nvn, svn, ovn);
        }
        
        public override System.Collections.Generic.IEnumerable<ExprParser.OptExprWrapper> GetAllExprs()
        {
            return this.KeyCode.GetAllExprs();
        }
        
        /// <summary>
        /// True only for the one variable this statement assigns.
        /// </summary>
        public override bool DoesRewriteVar(string vn)
        {
            return (this.vname == vn);
        }
        
        /// <summary>
        /// Writes the pair 3, 2, then the key expression's serialized form, then the variable name.
        /// </summary>
        public override void Save(System.IO.BinaryWriter bw)
        {
            base.Save(bw);
            bw.Write(((byte)(3)));
            bw.Write(((byte)(2)));
            this.KeyCode.Save(bw);
            bw.Write(this.vname);
        }
        
        /// <summary>
        /// The range check is repeated here because a dynamic code is known only at run time. It
        /// also keeps the byte cast from wrapping; for example, 300 would otherwise become 44.
        /// </summary>
        internal void Calc(ExecutingContext ec)
        {
            int kk = StmBase.NumToInt(null, this.KeyCode.res);
            if (((kk < 1)
                        || (kk > 254)))
            {
                throw new InvalidKeyCodeException(this.scr, kk);
            }
            bool pressed = ((OperGetKey.GetKeyState(((byte)(kk))) & 128) == 128);
            ec.SetVar(this.vname, ((pressed ?
                        1d
                        :
                        0d)));
        }
        
        /// <summary>
        /// The same check keeps the index into SupprIO.ks within 1..254.
        /// </summary>
        internal void CalcSuppr(ExecutingContext ec)
        {
            int kk = StmBase.NumToInt(null, this.KeyCode.res);
            if (((kk < 1)
                        || (kk > 254)))
            {
                throw new InvalidKeyCodeException(this.scr, kk);
            }
            bool pressed = ((ec.OwnerScript.SupprIO.ks[kk] & 128) == 128);
            ec.SetVar(this.vname, ((pressed ?
                        1d
                        :
                        0d)));
        }
        
        /// <summary>
        /// The KeyCode action comes first, so its res holds this run's value before the key test
        /// reads it.
        /// </summary>
        public override System.Collections.Generic.IEnumerable<System.Action<ExecutingContext>> GetCalc()
        {
            System.Action<ExecutingContext>[] result = new System.Action<ExecutingContext>[2];
            result[0] = this.KeyCode.GetCalc();
            result[1] = ((this.scr.SupprIO != null) ? new System.Action<ExecutingContext>(this.CalcSuppr) : new System.Action<ExecutingContext>(this.Calc));
            return result;
        }
        
        public override string ToString()
        {
            return string.Format("GetKey {0} {1}", this.KeyCode, this.vname);
        }
        
        static OperGetKey()
        {
        }
    }
    
    /// <summary>
    /// Toggle-bit counterpart of OperGetKey. It folds into OperConstGetKeyTrigger when the key code
    /// turns out static.
    /// </summary>
    public sealed class OperGetKeyTrigger : OperStmBase
    {
        
        public InputNValue KeyCode;
        
        public string vname;
        
        [DllImport("User32.dll")]
        public static extern byte GetKeyState(byte nVirtKey);
        
        public void EnsureVarName()
        {
            if ((this.vname == null))
            {
                this.vname = "";
            }
        }
        
        protected internal OperGetKeyTrigger()
        :
                base()
        {
            this.EnsureVarName();
        }
        
        public static OperStmBase Load(System.IO.BinaryReader br)
        {
            OperGetKeyTrigger result = new OperGetKeyTrigger();
            result.KeyCode = InputNValue.Load(br);
            result.vname = br.ReadString();
            return result;
        }
        
        public OperGetKeyTrigger(StmBlock sb, string[] par)
        :
                base()
        {
            this.EnsureVarName();
            if ((par.Length < 3))
            {
                throw new InsufficientStmParamCount(scr, 3, par);
            }
            this.KeyCode = new DInputNValue(par[1]);
            this.vname = par[2];
        }
        
        public OperGetKeyTrigger(InputNValue kk, StmBlock bl)
        :
                base()
        {
            this.EnsureVarName();
            this.KeyCode = kk;
            this.bl = bl;
            this.scr = bl.scr;
        }
        
        /// <summary>
        /// Same folding and bookkeeping as OperGetKey.Simplify, except that a static code in 1..254
        /// becomes OperConstGetKeyTrigger. For example, 20 becomes OperConstGetKeyTrigger with byte
        /// 20.
        /// </summary>
        public StmBase Simplify(InputNValue nkk, System.Collections.Generic.HashSet<string> nvn, System.Collections.Generic.HashSet<string> svn, System.Collections.Generic.HashSet<string> ovn)
        {
            StmBase result;
            if ((nkk is SInputNValue))
            {
                int kk = StmBase.NumToInt(null, nkk.res);
                if (((kk < 1)
                            || (kk > 254)))
                {
                    throw new InvalidKeyCodeException(this.scr, kk);
                }
                result = new OperConstGetKeyTrigger(((byte)(kk)), this.vname, this.bl);
            }
            else
            {
                if ((this.KeyCode == nkk))
                {
                    result = this;
                }
                else
                {
                    result = new OperGetKeyTrigger(nkk, this.bl) { vname = this.vname };
                }
            }
            nvn.Add(this.vname);
            svn.Remove(this.vname);
            if (PABCSystem_implementation______.PABCSystem_implementation______.als<string>(ovn, ((System.Collections.Generic.HashSet<string>)(null))))
            {
                ovn.Remove(this.vname);
            }
            return result;
        }
        
        public override StmBase Optimize(System.Collections.Generic.HashSet<string> nvn, System.Collections.Generic.HashSet<string> svn)
        {
            return this.Simplify(this.KeyCode.Optimize(nvn, svn), nvn, svn, null);
        }
        
        public override StmBase FinalOptimize(System.Collections.Generic.HashSet<string> nvn, System.Collections.Generic.HashSet<string> svn, System.Collections.Generic.HashSet<string> ovn)
        {
            return this.Simplify(this.KeyCode.FinalOptimize(nvn, svn, ovn), nvn, svn, ovn);
        }
        
        public override System.Collections.Generic.IEnumerable<ExprParser.OptExprWrapper> GetAllExprs()
        {
            return this.KeyCode.GetAllExprs();
        }
        
        public override bool DoesRewriteVar(string vn)
        {
            return (this.vname == vn);
        }
        
        /// <summary>
        /// Writes the pair 3, 3, then the key expression, then the variable name.
        /// </summary>
        public override void Save(System.IO.BinaryWriter bw)
        {
            base.Save(bw);
            bw.Write(((byte)(3)));
            bw.Write(((byte)(3)));
            this.KeyCode.Save(bw);
            bw.Write(this.vname);
        }
        
        /// <summary>
        /// After the same 1..254 check, writes 1 when the low bit of the state byte is set. For
        /// example, a byte of 0x01 writes 1 and 0x80 writes 0.
        /// </summary>
        internal void Calc(ExecutingContext ec)
        {
            int kk = StmBase.NumToInt(null, this.KeyCode.res);
            if (((kk < 1)
                        || (kk > 254)))
            {
                throw new InvalidKeyCodeException(this.scr, kk);
            }
            bool changed = ((OperGetKeyTrigger.GetKeyState(((byte)(kk))) & 1) == 1);
            ec.SetVar(this.vname, ((changed ?
                        1d
                        :
                        0d)));
        }
        
        /// <summary>
        /// Reads the low bit from SupprIO.ks; the range check keeps the index inside 1..254.
        /// </summary>
        internal void CalcSuppr(ExecutingContext ec)
        {
            int kk = StmBase.NumToInt(null, this.KeyCode.res);
            if (((kk < 1)
                        || (kk > 254)))
            {
                throw new InvalidKeyCodeException(this.scr, kk);
            }
            bool changed = ((ec.OwnerScript.SupprIO.ks[kk] & 1) == 1);
            ec.SetVar(this.vname, ((changed ?
                        1d
                        :
                        0d)));
        }
        
        /// <summary>
        /// The key expression's action runs first, so the trigger test sees this run's code.
        /// </summary>
        public override System.Collections.Generic.IEnumerable<System.Action<ExecutingContext>> GetCalc()
        {
            System.Action<ExecutingContext>[] result = new System.Action<ExecutingContext>[2];
            result[0] = this.KeyCode.GetCalc();
            result[1] = ((this.scr.SupprIO != null) ? new System.Action<ExecutingContext>(this.CalcSuppr) : new System.Action<ExecutingContext>(this.Calc));
            return result;
        }
        
        public override string ToString()
        {
            return string.Format("GetKeyTrigger {0} {1}", this.KeyCode, this.vname);
        }
        
        static OperGetKeyTrigger()
        {
        }
    }
    
    public sealed partial class OperGetMousePos : OperStmBase
    {
        
        /// <summary>
        /// Name of the variable that receives the horizontal position. Unlike OperMousePos, x and y
        /// here hold variable names, not number inputs.
        /// </summary>
        public string x;
        
        public string y;
        
        /// <summary>
        /// Fills a MiscData.Point through a pointer, so any call to it needs an unsafe context.
        /// </summary>
        [DllImport("User32.dll")]
        public static extern unsafe void GetCursorPos(MiscData.Point* p);
        
        public void EnsureNames()
        {
            if ((this.x == null))
            {
                this.x = "";
            }
            if ((this.y == null))
            {
                this.y = "";
            }
        }
        
        protected internal OperGetMousePos()
        :
                base()
        {
            this.EnsureNames();
        }
        
        public static OperStmBase Load(System.IO.BinaryReader br)
        {
            OperGetMousePos result = new OperGetMousePos();
            result.x = br.ReadString();
            result.y = br.ReadString();
            return result;
        }
        
        /// <summary>
        /// Needs at least three tokens: par[1] names the x variable and par[2] names the y
        /// variable.
        /// </summary>
        public OperGetMousePos(StmBlock sb, string[] par)
        :
                base()
        {
            this.EnsureNames();
            if ((par.Length < 3))
            {
                throw new InsufficientStmParamCount(scr, 3, par);
            }
            this.x = par[1];
            this.y = par[2];
        }
        
        /// <summary>
        /// Nothing is folded. Both target names are recorded as written, x first and then y, each
        /// with the same nvn, svn and ovn steps that the key statements use.
        /// </summary>
        public StmBase Simplify(System.Collections.Generic.HashSet<string> nvn, System.Collections.Generic.HashSet<string> svn, System.Collections.Generic.HashSet<string> ovn)
        {
            StmBase result = this;
            nvn.Add(this.x);
            svn.Remove(this.x);
            if (PABCSystem_implementation______.PABCSystem_implementation______.als<string>(ovn, ((System.Collections.Generic.HashSet<string>)(null))))
            {
                ovn.Remove(this.x);
            }
            nvn.Add(this.y);
            svn.Remove(this.y);
            if (PABCSystem_implementation______.PABCSystem_implementation______.als<string>(ovn, ((System.Collections.Generic.HashSet<string>)(null))))
            {
                ovn.Remove(this.y);
            }
            return result;
        }
        
        public override StmBase Optimize(System.Collections.Generic.HashSet<string> nvn, System.Collections.Generic.HashSet<string> svn)
        {
            return this.Simplify(nvn, svn, null);
        }
        
        public override StmBase FinalOptimize(System.Collections.Generic.HashSet<string> nvn, System.Collections.Generic.HashSet<string> svn, System.Collections.Generic.HashSet<string> ovn)
        {
            return this.Simplify(nvn, svn, ovn);
        }
        
        /// <summary>
        /// True when vn matches either target name.
        /// </summary>
        public override bool DoesRewriteVar(string vn)
        {
            bool result = false;
            result = ((result || (this.x == vn))
                        || (this.y == vn));
            return result;
        }
        
        /// <summary>
        /// Writes the pair 3, 4, then both names as strings, which Load reads back in the same
        /// order.
        /// </summary>
        public override void Save(System.IO.BinaryWriter bw)
        {
            base.Save(bw);
            bw.Write(((byte)(3)));
            bw.Write(((byte)(4)));
            bw.Write(this.x);
            bw.Write(this.y);
        }
        
        /// <summary>
        /// Reads the position from SupprIO.mX and mY, the same fields OperMousePos.CalcSuppr
        /// writes. A move made earlier through SupprIO is therefore seen here.
        /// </summary>
        internal void CalcSuppr(ExecutingContext ec)
        {
            ec.SetVar(this.x, ec.OwnerScript.SupprIO.mX);
            ec.SetVar(this.y, ec.OwnerScript.SupprIO.mY);
        }
        
        /// <summary>
        /// Picks CalcSuppr or Calc once, when the actions are built, based on whether scr.SupprIO
        /// is set.
        /// </summary>
        public override System.Collections.Generic.IEnumerable<System.Action<ExecutingContext>> GetCalc()
        {
            System.Action<ExecutingContext>[] result = new System.Action<ExecutingContext>[1];
            result[0] = ((this.scr.SupprIO != null) ? new System.Action<ExecutingContext>(this.CalcSuppr) : new System.Action<ExecutingContext>(this.Calc));
            return result;
        }
        
        public override string ToString()
        {
            return string.Format("GetMousePos {0} {1} //Const", this.x, this.y);
        }
        
        static OperGetMousePos()
        {
        }
    }
    
    /// <summary>
    /// Sends execution to another block through a block reference. The parser gives it a dynamic
    /// reference; optimization may resolve that reference to a static one.
    /// </summary>
    public sealed class OperJump : OperStmBase, IJumpCallOper, IContextJumpOper, IFileRefStm
    {
        
        public StmBlockRef CalledBlock;
        
        public void InitJump()
        {
        }
        
        protected internal OperJump()
        :
                base()
        {
            this.InitJump();
        }
        
        /// <summary>
        /// Passes the loaded block array through to StmBlockRef.Load, which builds the reference.
        /// </summary>
        public static OperStmBase Load(System.IO.BinaryReader br, StmBlock[] sbs)
        {
            OperJump result = new OperJump();
            result.CalledBlock = StmBlockRef.Load(br, sbs);
            return result;
        }
        
        /// <summary>
        /// Needs at least two tokens. par[1] becomes a dynamic reference built from a string input,
        /// and the error is raised against sb.scr.
        /// </summary>
        public OperJump(StmBlock sb, string[] par)
        :
                base()
        {
            this.InitJump();
            if ((par.Length < 2))
            {
                throw new InsufficientStmParamCount(sb.scr, 2, par);
            }
            this.CalledBlock = new DynamicStmBlockRef(new DInputSValue(par[1]));
        }
        
        /// <summary>
        /// Returns an array that holds only the one reference this statement uses.
        /// </summary>
        public System.Collections.Generic.IEnumerable<StmBlockRef> GetRefs()
        {
            return new StmBlockRef[]{
                    this.CalledBlock};
        }
        
        public OperJump(StmBlockRef CalledBlock, StmBlock bl)
        :
                base()
        {
            this.InitJump();
            this.CalledBlock = CalledBlock;
            this.bl = bl;
            this.scr = bl.scr;
        }
        
        /// <summary>
        /// When the optimized reference is a StaticStmBlockRef, Deconstruct fills r from it, the
        /// owning block's next is set directly to r.Block, and the method returns null instead of a
        /// statement. Otherwise, the statement keeps itself if the reference compares equal to the
        /// current one, or is rebuilt around the new reference.
        /// </summary>
        public StmBase Simplify(StmBlockRef nCalledBlock)
        {
            StmBase result = default(StmBase);
            StaticStmBlockRef b = default(StaticStmBlockRef);
            StaticStmBlockRef r = default(StaticStmBlockRef);
            bool isStatic = false;
            if ((nCalledBlock is StaticStmBlockRef))
            {
                b = ((StaticStmBlockRef)(nCalledBlock));
                isStatic = true;
                PABCSystem_implementation______.PABCSystem_implementation______.Deconstruct<StaticStmBlockRef>(b, ref r);
            }
            if (isStatic)
            {
                this.bl.next = r.Block;
            }
            else
            {
                if ((this.CalledBlock == nCalledBlock))
                {
                    result = this;
                }
                else
                {
                    result = new OperJump(nCalledBlock, this.bl);
                }
            }
            return result;
        }
        
        /// <summary>
        /// Optimizes the reference in the context of the owning block before Simplify decides
        /// whether it has become static.
        /// </summary>
        public override StmBase Optimize(System.Collections.Generic.HashSet<string> nvn, System.Collections.Generic.HashSet<string> svn)
        {
            return this.Simplify(this.CalledBlock.Optimize(this.bl, nvn, svn));
        }
        
        public override StmBase FinalOptimize(System.Collections.Generic.HashSet<string> nvn, System.Collections.Generic.HashSet<string> svn, System.Collections.Generic.HashSet<string> ovn)
        {
            return this.Simplify(this.CalledBlock.FinalOptimize(this.bl, nvn, svn, ovn));
        }
        
        public override System.Collections.Generic.IEnumerable<ExprParser.OptExprWrapper> GetAllExprs()
        {
            return this.CalledBlock.GetAllExprs();
        }
        
        /// <summary>
        /// Writes the pair 4, 1, whose first byte differs from every other statement in this file,
        /// then the reference's own serialized form.
        /// </summary>
        public override void Save(System.IO.BinaryWriter bw)
        {
            base.Save(bw);
            bw.Write(((byte)(4)));
            bw.Write(((byte)(1)));
            this.CalledBlock.Save(bw);
        }
        
        /// <summary>
        /// Resolves the target relative to ec.curr and stores it in ec.next; it does no other work.
        /// </summary>
        internal void Calc(ExecutingContext ec)
        {
            ec.next = this.CalledBlock.GetBlock(ec.curr);
        }
        
        /// <summary>
        /// The reference's action runs first, so a dynamic block name is evaluated before Calc
        /// resolves it.
        /// </summary>
        public override System.Collections.Generic.IEnumerable<System.Action<ExecutingContext>> GetCalc()
        {
            System.Action<ExecutingContext>[] result = new System.Action<ExecutingContext>[2];
            result[0] = this.CalledBlock.GetCalc();
            result[1] = this.Calc;
            return result;
        }
        
        public override string ToString()
        {
            return string.Format("Jump {0}", this.CalledBlock.ToString());
        }
        
        static OperJump()
        {
        }
    }
    
    /// <summary>
    /// Holds the two name sets of the first optimization pass, so a statement can be optimized
    /// through a one-argument call. The sets are held by reference, so changes each statement makes
    /// are seen by the next statement passed in.
    /// </summary>
    public class SetOptimizer
    {
        
        /// <summary>
        /// Names recorded as written; the statements in this file add their target variables here.
        /// </summary>
        public System.Collections.Generic.HashSet<string> WrittenNames;
        
        /// <summary>
        /// Names that the statements in this file remove when they write the matching variable.
        /// </summary>
        public System.Collections.Generic.HashSet<string> SuppressedNames;
        
        public void InitOptimizer()
        {
        }
        
        public SetOptimizer(System.Collections.Generic.HashSet<string> _nvn, System.Collections.Generic.HashSet<string> _svn)
        :
                base()
        {
            this.InitOptimizer();
            this.WrittenNames = _nvn;
            this.SuppressedNames = _svn;
        }
        
        /// <summary>
        /// Returns whatever the statement's Optimize returns: the same statement, a replacement, or
        /// null for a jump whose target became static.
        /// </summary>
        public StmBase OptimizeStmt(StmBase stm)
        {
            return stm.Optimize(this.WrittenNames, this.SuppressedNames);
        }
        
        /// <summary>
        /// Leaves both sets unassigned, so they must be set before OptimizeStmt is used, because
        /// Optimize calls Add and Remove on them.
        /// </summary>
        protected internal SetOptimizer()
        :
                base()
        {
            this.InitOptimizer();
        }
        
        static SetOptimizer()
        {
        }
    }
    
    /// <summary>
    /// Final-pass counterpart of SetOptimizer. It adds the outer-name set, which FinalOptimize
    /// passes down to each statement.
    /// </summary>
    public class FinalSetOptimizer
    {
        
        public System.Collections.Generic.HashSet<string> WrittenNames;
        
        public System.Collections.Generic.HashSet<string> SuppressedNames;
        
        /// <summary>
        /// Outer-name set; the statements in this file remove a written name from it when the als
        /// check passes.
        /// </summary>
        public System.Collections.Generic.HashSet<string> OuterNames;
        
        public void InitFinalOptimizer()
        {
        }
        
        public FinalSetOptimizer(System.Collections.Generic.HashSet<string> _nvn, System.Collections.Generic.HashSet<string> _svn, System.Collections.Generic.HashSet<string> _ovn)
        :
                base()
        {
            this.InitFinalOptimizer();
            this.WrittenNames = _nvn;
            this.SuppressedNames = _svn;
            this.OuterNames = _ovn;
        }
        
        /// <summary>
        /// Like OptimizeStmt, this can return the statement, a replacement, or null for a jump
        /// resolved to a static block.
        /// </summary>
        public StmBase FinalOptimizeStmt(StmBase stm)
        {
            return stm.FinalOptimize(this.WrittenNames, this.SuppressedNames, this.OuterNames);
        }
        
        /// <summary>
        /// Leaves all three sets unassigned. They need values before FinalOptimizeStmt is called.
        /// </summary>
        protected internal FinalSetOptimizer()
        :
                base()
        {
            this.InitFinalOptimizer();
        }
        
        static FinalSetOptimizer()
        {
        }
    }
}
