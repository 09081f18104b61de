/*
 * Defines the control-flow, timing and output statements of a block-based script: conditional
 * jumps and calls, plain calls, suspend, return, halt, sleep and constant output. Each statement
 * can be built from split text parameters, read from a binary stream with Load, written back with
 * Save, and turned by GetCalc into actions that work on a shared ExecutingContext. In that
 * context, next chooses the block to run and Push stores a return target. Optimize and
 * FinalOptimize rebuild a statement through Simplify, which folds literal comparisons and static
 * values into cheaper forms such as OperJump, OperConstCall and OperConstSleep.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Numerics;
using System.IO;

namespace StmParser
{
    /// <summary>
    /// Условный прыжок
    /// </summary>
    public sealed class OperJumpIf : OperStmBase, IJumpCallOper, IContextJumpOper, IFileRefStm
    {
        /// <summary>
        /// Первое сравниваемое значение
        /// </summary>
        public ExprParser.OptExprWrapper LeftExpr;

        /// <summary>
        /// Метод сравнения
        /// </summary>
        public comprT compr;

        /// <summary>
        /// Второе сравниваемое значение
        /// </summary>
        public ExprParser.OptExprWrapper RightExpr;

        /// <summary>
        /// Первый блок перехода
        /// </summary>
        public StmBlockRef CalledBlock1;

        /// <summary>
        /// Второй блок перехода
        /// </summary>
        public StmBlockRef CalledBlock2;

        /// <summary>
        /// Parameterless constructor for Load, which fills the fields directly from the stream.
        /// </summary>
        protected internal OperJumpIf() { }

        /// <summary>
        /// Reads the fields in the order Save writes them after its two opcode bytes: left
        /// expression, comparison byte, right expression, then both block references resolved
        /// against sbs.
        /// </summary>
        public static OperStmBase Load(BinaryReader br, StmBlock[] sbs)
        {
            OperJumpIf res = new OperJumpIf();
            res.LeftExpr = ExprParser.OptExprWrapper.Load(br);
            byte _compr = br.ReadByte();
            // Codes 1, 2 and 3 map to equ, less and more, and any other byte aborts loading. Save
            // writes (byte)compr, so a round trip depends on the enum's numeric values matching
            // these codes.
            switch (_compr)  // Присваивание признака сравнения
            {
                case 1:
                    res.compr = comprT.equ;
                    break;
                case 2:
                    res.compr = comprT.less;
                    break;
                case 3:
                    res.compr = comprT.more;
                    break;
                default:
                    throw new InvalidComprTException(_compr);
            }
            res.RightExpr = ExprParser.OptExprWrapper.Load(br);
            res.CalledBlock1 = StmBlockRef.Load(br, sbs);
            res.CalledBlock2 = StmBlockRef.Load(br, sbs);
            return res;
        }

        /// <summary>
        /// Expects par laid out as in "JumpIf x &lt; 5 A B": par[1] and par[3] are the compared
        /// expressions, par[2] is the comparison symbol, and par[4] and par[5] name the target
        /// blocks. Six entries are required; extra entries are ignored.
        /// </summary>
        public OperJumpIf(StmBlock sb, string[] par)
        {
            if (par.Length < 6)
                throw new InsufficientStmParamCount(sb.scr, 6, par);
            // The symbol must be exactly one character, so "<=" or an empty string is rejected
            // before the switch.
            if (par[2].Length != 1)
                throw new InvalidCompNameException(sb.scr, par[2]);
            switch (par[2][0])
            {
                case '=':
                    compr = comprT.equ;
                    break;
                case '<':
                    compr = comprT.less;
                    break;
                case '>':
                    compr = comprT.more;
                    break;

                default:
                    throw new InvalidCompNameException(sb.scr, par[2]);
            }
            // The expressions are parsed now, but the block names are only wrapped in dynamic
            // references, to be resolved later.
            LeftExpr = ExprParser.OptExprWrapper.FromExpr(ExprParser.Expr.FromString(par[1]), null);
            RightExpr = ExprParser.OptExprWrapper.FromExpr(ExprParser.Expr.FromString(par[3]), null);
            CalledBlock1 = new DynamicStmBlockRef(new DInputSValue(par[4]));
            CalledBlock2 = new DynamicStmBlockRef(new DInputSValue(par[5]));
        }

        /// <summary>
        /// Lists both targets so callers can see every block this statement may transfer control
        /// to.
        /// </summary>
        public IEnumerable<StmBlockRef> GetRefs() { return new StmBlockRef[] { CalledBlock1, CalledBlock2 }; }

        /// <summary>
        /// Не проверяет корректность параметров!
        /// </summary>
        public OperJumpIf(ExprParser.OptExprWrapper e1, ExprParser.OptExprWrapper e2, comprT compr, StmBlockRef CalledBlock1, StmBlockRef CalledBlock2, StmBlock bl)
        {
            this.LeftExpr = e1;
            this.RightExpr = e2;
            this.compr = compr;
            this.CalledBlock1 = CalledBlock1;
            this.CalledBlock2 = CalledBlock2;
            this.bl = bl;
            this.scr = bl.scr;
        }

        /// <summary>
        /// Both values are compared numerically only when both are boxed doubles. Otherwise both go
        /// through ObjToStr and are compared ordinally, so the strings "2" and "10" give "2" &gt;
        /// "10", because '2' sorts after '1'.
        /// </summary>
        internal bool comp_obj(object o1, object o2)
        {
            bool res = false;
            if (o1 is double && o2 is double)
                switch (compr)
                {
                    case comprT.equ:
                        // Two NaN values count as equal here, although NaN == NaN is false for
                        // doubles.
                        res = (double)o1 == (double)o2 || (double.IsNaN((double)o1) && double.IsNaN((double)o2));
                        break;
                    case comprT.less:
                        res = (double)o1 < (double)o2;
                        break;
                    case comprT.more:
                        res = (double)o1 > (double)o2;
                        break;
                }
            else
                switch (compr)
                {
                    case comprT.equ:
                        res = ObjToStr(o1) == ObjToStr(o2);
                        break;
                    case comprT.less:
                        res = String.CompareOrdinal(ObjToStr(o1), ObjToStr(o2)) < 0;
                        break;
                    case comprT.more:
                        res = String.CompareOrdinal(ObjToStr(o1), ObjToStr(o2)) > 0;
                        break;
                }
            return res;
        }

        /// <summary>
        /// Takes the already-optimized parts. If both sides are literals, the comparison is decided
        /// now and the statement becomes an unconditional OperJump to the chosen block. For
        /// example, literals 3 and 5 with less pick nCalledBlock1. That jump is passed through
        /// optf, so the same optimization pass also runs on it.
        /// </summary>
        public StmBase Simplify(ExprParser.OptExprWrapper ne1, ExprParser.OptExprWrapper ne2, StmBlockRef nCalledBlock1, StmBlockRef nCalledBlock2, Func<StmBase, StmBase> optf)
        {
            // The equality check returns this only when every optimized part is the same object as
            // before. Any change produces a new OperJumpIf that keeps the original comparison and
            // block.
            if (ne1.GetMain() is ExprParser.IOptLiteralExpr && ne2.GetMain() is ExprParser.IOptLiteralExpr)
                return optf(new OperJump((comp_obj(ne1.GetMain().GetRes(), ne2.GetMain().GetRes()) ? nCalledBlock1 : nCalledBlock2), bl));
            else if ((ReferenceEquals(LeftExpr, ne1) && ReferenceEquals(RightExpr, ne2) && ReferenceEquals(CalledBlock1, nCalledBlock1) && ReferenceEquals(CalledBlock2, nCalledBlock2)))
                return this;
            else return new OperJumpIf(ne1, ne2, compr, nCalledBlock1, nCalledBlock2, bl);
        }

        /// <summary>
        /// Optimizes both expressions and both references first, then lets Simplify decide the
        /// replacement; the lambda keeps the folded jump in the ordinary Optimize pass.
        /// </summary>
        public override StmBase Optimize(HashSet<string> nvn, HashSet<string> svn)
        {
            return Simplify(LeftExpr.Optimize(nvn, svn), RightExpr.Optimize(nvn, svn), CalledBlock1.Optimize(bl, nvn, svn), CalledBlock2.Optimize(bl, nvn, svn),
                res => res.Optimize(nvn, svn));
        }

        /// <summary>
        /// Same as Optimize, but uses the final pass with the extra ovn set for every part and for
        /// the folded jump.
        /// </summary>
        public override StmBase FinalOptimize(HashSet<string> nvn, HashSet<string> svn, HashSet<string> ovn)
        {
            return Simplify(LeftExpr.FinalOptimize(nvn, svn, ovn), RightExpr.FinalOptimize(nvn, svn, ovn), CalledBlock1.FinalOptimize(bl, nvn, svn, ovn), CalledBlock2.FinalOptimize(bl, nvn, svn, ovn),
                res => res.FinalOptimize(nvn, svn, ovn));
        }

        /// <summary>
        /// Yields the expressions inside the block references first, then the left and right
        /// comparison values.
        /// </summary>
        public override IEnumerable<ExprParser.OptExprWrapper> GetAllExprs() =>
            CalledBlock1.GetAllExprs().Concat(CalledBlock2.GetAllExprs())
            .Concat(new[] { LeftExpr }).Concat(new[] { RightExpr });

        /// <summary>
        /// Layout is the base header, the Cs group code, the JumpIf code, then the fields in the
        /// order Load reads them.
        /// </summary>
        public override void Save(BinaryWriter bw)
        {
            base.Save(bw);
            bw.Write((byte)OperCode.Cs);
            bw.Write((byte)OperCs.JumpIf);
            LeftExpr.Save(bw);
            bw.Write((byte)compr);
            RightExpr.Save(bw);
            CalledBlock1.Save(bw);
            CalledBlock2.Save(bw);
        }

        /// <summary>
        /// Evaluates both sides against the context's variables, then sets ec.next to the block
        /// resolved from the chosen reference. Nothing is pushed, so unlike a call there is no
        /// return point.
        /// </summary>
        internal void Calc(ExecutingContext ec)
        {
            var _e1 = LeftExpr.Calc(ec.NumVars, ec.StringVars);
            var _e2 = RightExpr.Calc(ec.NumVars, ec.StringVars);
            ec.next = (comp_obj(_e1, _e2) ? CalledBlock1 : CalledBlock2).GetBlock(ec.curr);
        }

        /// <summary>
        /// The references' own actions come ahead of Calc in the returned sequence, and Calc then
        /// calls GetBlock on them.
        /// </summary>
        public override IEnumerable<Action<ExecutingContext>> GetCalc() => new Action<ExecutingContext>[] { CalledBlock1.GetCalc(), CalledBlock2.GetCalc(), Calc };

        /// <summary>
        /// Maps compr back to the symbol the text constructor accepts. An unrecognised value yields
        /// an empty string.
        /// </summary>
        public string GetComprStr()
        {
            string ComprStr = "";
            switch (compr)
            {
                case comprT.less:
                    ComprStr = "<";
                    break;
                case comprT.equ:
                    ComprStr = "=";
                    break;
                case comprT.more:
                    ComprStr = ">";
                    break;
            }
            return ComprStr;
        }

        /// <summary>
        /// Rebuilds a text form close to the input syntax, for example "JumpIf x &lt; 5 A B", with
        /// each part rendered by its own ToString.
        /// </summary>
        public override string ToString()
        {
            string res = "";
            res = String.Format("JumpIf {0} {1} {2} {3} {4}", LeftExpr, GetComprStr(), RightExpr, CalledBlock1, CalledBlock2);
            return res;
        }

    }

    /// <summary>
    /// Вызов константного блока, с возвратом
    /// </summary>
    public sealed class OperConstCall : OperStmBase, ICallOper, IJumpCallOper, IContextJumpOper, IFileRefStm
    {
        /// <summary>
        /// Вызываемый блок
        /// </summary>
        public StmBlock CalledBlock;

        /// <summary>
        /// Used only by Load; the block is assigned from the stream afterwards.
        /// </summary>
        protected internal OperConstCall() { }

        /// <summary>
        /// Reads a block index. -1 leaves CalledBlock null. Any other value must fall inside sbs.
        /// The unsigned cast also catches negatives: -5 becomes 4294967291, which exceeds the
        /// length, so loading throws.
        /// </summary>
        public static OperStmBase Load(BinaryReader br, StmBlock[] sbs)
        {
            OperConstCall res = new OperConstCall();
            int blind = br.ReadInt32();
            if (blind != -1) if ((uint)blind < (uint)sbs.Length) res.CalledBlock = sbs[blind]; else throw new InvalidStmBlIdException(blind, sbs.Length);
            return res;
        }

        /// <summary>
        /// Не проверяет корректность параметров!
        /// </summary>
        public OperConstCall(StmBlock CalledBlock, StmBlock bl)
        {
            this.CalledBlock = CalledBlock;
            this.bl = bl;
            this.scr = bl.scr;
        }

        /// <summary>
        /// Wraps the fixed block in a new StaticStmBlockRef on every call, so callers see it in the
        /// same shape as the dynamic call statements.
        /// </summary>
        public IEnumerable<StmBlockRef> GetRefs() { return new StmBlockRef[] { new StaticStmBlockRef(CalledBlock) }; }

        public override void Save(BinaryWriter bw)
        {
            base.Save(bw);
            bw.Write((byte)OperCode.Cs);
            bw.Write((byte)OperCs.ConstCall);
            // Only the target block's id is written, matching the index that Load reads back.
            CalledBlock.SaveId(bw);
        }

        /// <summary>
        /// Pushes the owning block's next as the return target, then jumps straight to the fixed
        /// block without resolving any reference at run time.
        /// </summary>
        internal void Calc(ExecutingContext ec)
        {
            ec.Push(bl.next);
            ec.next = CalledBlock;
        }

        public override IEnumerable<Action<ExecutingContext>> GetCalc() { return new Action<ExecutingContext>[] { Calc }; }

        public override string ToString()
        {
            string res = "";
            res = String.Format("Call {0} //Const", new StaticStmBlockRef(CalledBlock));
            return res;
        }
    }

    /// <summary>
    /// Вызов нового блока, с возвратом
    /// </summary>
    public sealed class OperCall : OperStmBase, ICallOper, IJumpCallOper, IContextJumpOper, IFileRefStm
    {
        /// <summary>
        /// Вызываемый блок
        /// </summary>
        public StmBlockRef CalledBlock;

        /// <summary>
        /// Used only by Load, which assigns CalledBlock from the stream.
        /// </summary>
        protected internal OperCall() { }

        public static OperStmBase Load(BinaryReader br, StmBlock[] sbs)
        {
            OperCall res = new OperCall();
            res.CalledBlock = StmBlockRef.Load(br, sbs);
            return res;
        }

        /// <summary>
        /// par[1] names the target block. It is kept as a dynamic reference, resolved at run time
        /// or by the optimizer.
        /// </summary>
        public OperCall(StmBlock sb, string[] par)
        {
            if (par.Length < 2)
                throw new InsufficientStmParamCount(sb.scr, 2, par);
            CalledBlock = new DynamicStmBlockRef(new DInputSValue(par[1]));
        }

        public IEnumerable<StmBlockRef> GetRefs() { return new StmBlockRef[] { CalledBlock }; }

        /// <summary>
        /// Не проверяет корректность параметров!
        /// </summary>
        public OperCall(StmBlockRef CalledBlock, StmBlock bl)
        {
            this.CalledBlock = CalledBlock;
            this.bl = bl;
            this.scr = bl.scr;
        }

        /// <summary>
        /// A reference that the optimizer has made static becomes an OperConstCall on the resolved
        /// block, dropping the per-call lookup. An unchanged reference keeps this instance, and any
        /// other change builds a new OperCall.
        /// </summary>
        public StmBase Simplify(StmBlockRef nCalledBlock)
        {
            if (nCalledBlock is StaticStmBlockRef) return new OperConstCall((nCalledBlock as StaticStmBlockRef).Block, bl);
            else if (ReferenceEquals(CalledBlock, nCalledBlock)) return this;
            else return new OperCall(nCalledBlock, bl);
        }

        public override StmBase Optimize(HashSet<string> nvn, HashSet<string> svn) { return Simplify(CalledBlock.Optimize(bl, nvn, svn)); }

        public override StmBase FinalOptimize(HashSet<string> nvn, HashSet<string> svn, HashSet<string> ovn) { return Simplify(CalledBlock.FinalOptimize(bl, nvn, svn, ovn)); }

        public override IEnumerable<ExprParser.OptExprWrapper> GetAllExprs() => CalledBlock.GetAllExprs();

        public override void Save(BinaryWriter bw)
        {
            base.Save(bw);
            bw.Write((byte)OperCode.Cs);
            bw.Write((byte)OperCs.Call);
            CalledBlock.Save(bw);
        }

        /// <summary>
        /// Pushes the owning block's next as the return target, then resolves the reference against
        /// the current block to choose the callee.
        /// </summary>
        internal void Calc(ExecutingContext ec)
        {
            ec.Push(bl.next);
            ec.next = CalledBlock.GetBlock(ec.curr);
        }

        /// <summary>
        /// The reference's action is listed before Calc, which calls GetBlock on that reference.
        /// </summary>
        public override IEnumerable<Action<ExecutingContext>> GetCalc() { return new Action<ExecutingContext>[] { CalledBlock.GetCalc(), Calc }; }

        public override string ToString()
        {
            string res = "";
            res = String.Format("Call {0}", CalledBlock);
            return res;
        }
    }

    /// <summary>
    /// Условный вызов
    /// </summary>
    public sealed class OperCallIf : OperStmBase, ICallOper, IJumpCallOper, IContextJumpOper, IFileRefStm
    {
        /// <summary>
        /// Первое сравниваемое значение
        /// </summary>
        public ExprParser.OptExprWrapper LeftExpr;

        /// <summary>
        /// Метод сравнения
        /// </summary>
        public comprT compr;

        /// <summary>
        /// Второе сравниваемое значение
        /// </summary>
        public ExprParser.OptExprWrapper RightExpr;

        /// <summary>
        /// Первый блок вызова
        /// </summary>
        public StmBlockRef CalledBlock1;

        /// <summary>
        /// Второй блок вызова
        /// </summary>
        public StmBlockRef CalledBlock2;

        /// <summary>
        /// Used only by Load, which fills every field from the stream.
        /// </summary>
        protected internal OperCallIf() { }

        /// <summary>
        /// Same stream layout as OperJumpIf.Load: left expression, comparison code 1 to 3, right
        /// expression, then two block references.
        /// </summary>
        public static OperStmBase Load(BinaryReader br, StmBlock[] sbs)
        {
            OperCallIf res = new OperCallIf();
            res.LeftExpr = ExprParser.OptExprWrapper.Load(br);
            byte _compr = br.ReadByte();
            switch (_compr)  // Присваивание признака сравнения
            {
                case 1:
                    res.compr = comprT.equ;
                    break;
                case 2:
                    res.compr = comprT.less;
                    break;
                case 3:
                    res.compr = comprT.more;
                    break;
                default:
                    throw new InvalidComprTException(_compr);
            }
            res.RightExpr = ExprParser.OptExprWrapper.Load(br);
            res.CalledBlock1 = StmBlockRef.Load(br, sbs);
            res.CalledBlock2 = StmBlockRef.Load(br, sbs);
            return res;
        }

        /// <summary>
        /// Same parameter layout and checks as the OperJumpIf text constructor: six entries, a
        /// one-character comparison symbol, and two block names kept as dynamic references.
        /// </summary>
        public OperCallIf(StmBlock sb, string[] par)
        {
            if (par.Length < 6)
                throw new InsufficientStmParamCount(sb.scr, 6, par);
            if (par[2].Length != 1)
                throw new InvalidCompNameException(sb.scr, par[2]);
            switch (par[2][0])
            {
                case '=':
                    compr = comprT.equ;
                    break;
                case '<':
                    compr = comprT.less;
                    break;
                case '>':
                    compr = comprT.more;
                    break;

                default:
                    throw new InvalidCompNameException(sb.scr, par[2]);
            }
            LeftExpr = ExprParser.OptExprWrapper.FromExpr(ExprParser.Expr.FromString(par[1]), null);
            RightExpr = ExprParser.OptExprWrapper.FromExpr(ExprParser.Expr.FromString(par[3]), null);
            CalledBlock1 = new DynamicStmBlockRef(new DInputSValue(par[4]));
            CalledBlock2 = new DynamicStmBlockRef(new DInputSValue(par[5]));
        }

        public IEnumerable<StmBlockRef> GetRefs() { return new StmBlockRef[] { CalledBlock1, CalledBlock2 }; }

        /// <summary>
        /// Не проверяет корректность параметров!
        /// </summary>
        public OperCallIf(ExprParser.OptExprWrapper e1, ExprParser.OptExprWrapper e2, comprT compr, StmBlockRef CalledBlock1, StmBlockRef CalledBlock2, StmBlock bl)
        {
            this.LeftExpr = e1;
            this.RightExpr = e2;
            this.compr = compr;
            this.CalledBlock1 = CalledBlock1;
            this.CalledBlock2 = CalledBlock2;
            this.bl = bl;
            this.scr = bl.scr;
        }

        /// <summary>
        /// Same dispatch as OperJumpIf.comp_obj: doubles compare numerically, and anything else is
        /// compared by its ObjToStr text in ordinal order.
        /// </summary>
        internal bool comp_obj(object o1, object o2)
        {
            bool res = false;
            if (o1 is double && o2 is double)
                switch (compr)
                {
                    case comprT.equ:
                        // Plain double equality, so NaN compared with NaN gives false here and
                        // selects the second block.
                        res = (double)o1 == (double)o2;
                        break;
                    case comprT.less:
                        res = (double)o1 < (double)o2;
                        break;
                    case comprT.more:
                        res = (double)o1 > (double)o2;
                        break;
                }
            else
                switch (compr)
                {
                    case comprT.equ:
                        res = ObjToStr(o1) == ObjToStr(o2);
                        break;
                    case comprT.less:
                        res = String.CompareOrdinal(ObjToStr(o1), ObjToStr(o2)) < 0;
                        break;
                    case comprT.more:
                        res = String.CompareOrdinal(ObjToStr(o1), ObjToStr(o2)) > 0;
                        break;
                }
            return res;
        }

        /// <summary>
        /// When both sides are literals, the condition is decided now and the statement becomes an
        /// unconditional OperCall to the chosen block. optf then optimizes that call, which can
        /// turn it further into an OperConstCall if the chosen reference is static.
        /// </summary>
        public StmBase Simplify(ExprParser.OptExprWrapper ne1, ExprParser.OptExprWrapper ne2, StmBlockRef nCalledBlock1, StmBlockRef nCalledBlock2, Func<StmBase, StmBase> optf)
        {
            if (ne1.GetMain() is ExprParser.IOptLiteralExpr && ne2.GetMain() is ExprParser.IOptLiteralExpr)
                return optf(new OperCall((comp_obj(ne1.GetMain().GetRes(), ne2.GetMain().GetRes()) ? nCalledBlock1 : nCalledBlock2), bl));
            else if (ReferenceEquals(LeftExpr, ne1) && ReferenceEquals(RightExpr, ne2) && ReferenceEquals(CalledBlock1, nCalledBlock1) && ReferenceEquals(CalledBlock2, nCalledBlock2))
                return this;
            else return new OperCallIf(ne1, ne2, compr, nCalledBlock1, nCalledBlock2, bl);
        }

        /// <summary>
        /// Optimizes all four parts first, so Simplify can see literal results and keep this when
        /// nothing changed.
        /// </summary>
        public override StmBase Optimize(HashSet<string> nvn, HashSet<string> svn)
        {
            return Simplify(LeftExpr.Optimize(nvn, svn), RightExpr.Optimize(nvn, svn), CalledBlock1.Optimize(bl, nvn, svn), CalledBlock2.Optimize(bl, nvn, svn),
                res => res.Optimize(nvn, svn));
        }

        /// <summary>
        /// Final-pass counterpart of Optimize, passing ovn to every part and to the folded call.
        /// </summary>
        public override StmBase FinalOptimize(HashSet<string> nvn, HashSet<string> svn, HashSet<string> ovn)
        {
            return Simplify(LeftExpr.FinalOptimize(nvn, svn, ovn), RightExpr.FinalOptimize(nvn, svn, ovn), CalledBlock1.FinalOptimize(bl, nvn, svn, ovn), CalledBlock2.FinalOptimize(bl, nvn, svn, ovn),
                res => res.FinalOptimize(nvn, svn, ovn));
        }

        public override IEnumerable<ExprParser.OptExprWrapper> GetAllExprs() =>
            CalledBlock1.GetAllExprs().Concat(CalledBlock2.GetAllExprs())
            .Concat(new[] { LeftExpr }).Concat(new[] { RightExpr });

        /// <summary>
        /// The header and field order match OperJumpIf.Save; only the CallIf operation code
        /// differs.
        /// </summary>
        public override void Save(BinaryWriter bw)
        {
            base.Save(bw);
            bw.Write((byte)OperCode.Cs);
            bw.Write((byte)OperCs.CallIf);
            LeftExpr.Save(bw);
            bw.Write((byte)compr);
            RightExpr.Save(bw);
            CalledBlock1.Save(bw);
            CalledBlock2.Save(bw);
        }

        /// <summary>
        /// The return target is pushed before either side is evaluated. The chosen block then comes
        /// from the comparison, just as in OperJumpIf.Calc.
        /// </summary>
        internal void Calc(ExecutingContext ec)
        {
            ec.Push(bl.next);
            var _e1 = LeftExpr.Calc(ec.NumVars, ec.StringVars);
            var _e2 = RightExpr.Calc(ec.NumVars, ec.StringVars);
            ec.next = (comp_obj(_e1, _e2) ? CalledBlock1 : CalledBlock2).GetBlock(ec.curr);
        }

        /// <summary>
        /// Both references' actions come before Calc in the returned sequence.
        /// </summary>
        public override IEnumerable<Action<ExecutingContext>> GetCalc() => new Action<ExecutingContext>[] { CalledBlock1.GetCalc(), CalledBlock2.GetCalc(), Calc };

        /// <summary>
        /// Same symbol mapping as OperJumpIf.GetComprStr; an unknown value gives an empty string.
        /// </summary>
        public string GetComprStr()
        {
            string ComprStr = "";
            switch (compr)
            {
                case comprT.less:
                    ComprStr = "<";
                    break;
                case comprT.equ:
                    ComprStr = "=";
                    break;
                case comprT.more:
                    ComprStr = ">";
                    break;
            }
            return ComprStr;
        }

        public override string ToString()
        {
            string res = "";
            res = String.Format("CallIf {0} {1} {2} {3} {4}", LeftExpr, GetComprStr(), RightExpr, CalledBlock1, CalledBlock2);
            return res;
        }
    }

    /// <summary>
    /// Приостановка потока выполнения вместо HALT или PAUSE
    /// </summary>
    public sealed class OperSusp : OperStmBase
    {
        public OperSusp() { }

        public override void Save(BinaryWriter bw)
        {
            base.Save(bw);
            bw.Write((byte)OperCode.Ctrl);
            bw.Write((byte)OperCtrl.Susp);
        }

        /// <summary>
        /// Without a susp_called handler on the owning script, the executing thread is suspended.
        /// Otherwise only the handler runs and the thread keeps going.
        /// </summary>
        internal static void Calc(ExecutingContext ec)
        {
            if (ec.OwnerScript.susp_called == null)
                System.Threading.Thread.CurrentThread.Suspend();
            else ec.OwnerScript.susp_called();
        }

        public override IEnumerable<Action<ExecutingContext>> GetCalc() { return new Action<ExecutingContext>[] { Calc }; }

        public override string ToString()
        {
            string res = "";
            res = "Susp //Const";
            return res;
        }
    }

    /// <summary>
    /// Совершает возврат в точку прыжка
    /// </summary>
    public sealed class OperReturn : OperStmBase, IContextJumpOper
    {
        public OperReturn() { }

        public override void Save(BinaryWriter bw)
        {
            base.Save(bw);
            bw.Write((byte)OperCode.Ctrl);
            bw.Write((byte)OperCtrl.Return);
        }

        /// <summary>
        /// Sets the owning block's next link to null and returns null rather than a replacement
        /// statement.
        /// </summary>
        public override StmBase Optimize(HashSet<string> nvn, HashSet<string> svn)
        {
            bl.next = null;
            return null;
        }

        /// <summary>
        /// Returns no actions.
        /// </summary>
        public override IEnumerable<Action<ExecutingContext>> GetCalc() { return new Action<ExecutingContext>[] { }; }

        public override string ToString()
        {
            string res = "";
            res = "Return //Const";
            return res;
        }
    }

    /// <summary>
    /// Завершает выполнение программы.
    /// </summary>
    public sealed class OperHalt : OperStmBase, IContextJumpOper
    {
        public OperHalt() { }

        public override void Save(BinaryWriter bw)
        {
            base.Save(bw);
            bw.Write((byte)OperCode.Ctrl);
            bw.Write((byte)OperCtrl.Halt);
        }

        /// <summary>
        /// Ends the program through the PABCSystem runtime.
        /// </summary>
        internal static void Calc(ExecutingContext ec)
        {
            PABCSystem.PABCSystem.Halt();
        }

        /// <summary>
        /// Used when output is redirected: instead of ending the process, it sends the text
        /// "%halted" to the script's output handler, if one is set.
        /// </summary>
        internal static void CalcSuppr(ExecutingContext ec)
        {
            if (ec.OwnerScript.otp != null)
                ec.OwnerScript.otp("%halted");
        }

        /// <summary>
        /// The choice between the two actions is made once, when the actions are built, based on
        /// whether scr.SupprIO is set. Later changes to SupprIO do not affect actions already
        /// built.
        /// </summary>
        public override IEnumerable<Action<ExecutingContext>> GetCalc() { return new Action<ExecutingContext>[] { scr.SupprIO != null ? (Action<ExecutingContext>)CalcSuppr : Calc }; }

        public override string ToString()
        {
            string res = "";
            res = "Halt //Const";
            return res;
        }
    }

    /// <summary>
    /// Приостанавливает выполнение программы на некоторое количество миллисекунд. Вместо времени можно ввести 0, чтобы отдать управление PABC.NET.
    /// </summary>
    public sealed class OperConstSleep : OperStmBase
    {
        /// <summary>
        /// Время для паузы в миллисекундах
        /// </summary>
        public int Length;

        /// <summary>
        /// Used only by Load, which reads Length from the stream.
        /// </summary>
        protected internal OperConstSleep() { }

        /// <summary>
        /// Reads the millisecond count as a 32-bit integer, the same width Save writes.
        /// </summary>
        public static OperStmBase Load(BinaryReader br)
        {
            OperConstSleep res = new OperConstSleep();
            res.Length = br.ReadInt32();
            return res;
        }

        /// <summary>
        /// Не проверяет корректность параметров!
        /// </summary>
        public OperConstSleep(int l, StmBlock bl)
        {
            this.Length = l;
            this.bl = bl;
            this.scr = bl.scr;
        }

        public override void Save(BinaryWriter bw)
        {
            base.Save(bw);
            bw.Write((byte)OperCode.IO);
            bw.Write((byte)OperIO.ConstSleep);
            bw.Write(Length);
        }

        /// <summary>
        /// Length was checked as non-negative when OperSleep.Simplify created this statement; Load
        /// reads it back without a check.
        /// </summary>
        internal void Calc(ExecutingContext ec)
        {
            PABCSystem.PABCSystem.Sleep(Length);
        }

        public override IEnumerable<Action<ExecutingContext>> GetCalc() { return new Action<ExecutingContext>[] { Calc }; }

        public override string ToString()
        {
            string res = "";
            res = String.Format("Sleep {0} //Const", Length);
            return res;
        }
    }

    /// <summary>
    /// Отправляет выводимое значение в поток вывода. (Вместо ВЫВОД, PRINT, PRINTLN)
    /// </summary>
    public sealed class OperConstOutput : OperStmBase
    {
        /// <summary>
        /// Выводимое значение
        /// </summary>
        public string OutputText;
        /// <summary>
        /// Turns a null OutputText into an empty string; a non-null value is left as it is.
        /// </summary>
        public void InitConstOutput()
        {
            if (String.IsNullOrEmpty(OutputText))
                OutputText = "";
        }

        /// <summary>
        /// Ensures a freshly created instance starts with an empty string before Load overwrites
        /// it.
        /// </summary>
        protected internal OperConstOutput() { InitConstOutput(); }

        public static OperStmBase Load(BinaryReader br)
        {
            OperConstOutput res = new OperConstOutput();
            res.OutputText = br.ReadString();
            return res;
        }

        /// <summary>
        /// Не проверяет корректность параметров!
        /// </summary>
        public OperConstOutput(string otp, StmBlock bl)
        {
            // Runs before otp is assigned, so the value passed in replaces whatever it set.
            InitConstOutput();
            this.OutputText = otp;
            this.bl = bl;
            this.scr = bl.scr;
        }

        public override void Save(BinaryWriter bw)
        {
            base.Save(bw);
            bw.Write((byte)OperCode.IO);
            bw.Write((byte)OperIO.ConstOutput);
            bw.Write(OutputText);
        }

        /// <summary>
        /// Output goes only to the owning script's otp handler; without one the statement does
        /// nothing.
        /// </summary>
        internal void Calc(ExecutingContext ec)
        {
            if (ec.OwnerScript.otp != null)
                ec.OwnerScript.otp(OutputText);
        }

        public override IEnumerable<Action<ExecutingContext>> GetCalc() { return new Action<ExecutingContext>[] { Calc }; }

        public override string ToString()
        {
            string res = "";
            // The text is placed between quotes as it is, without escaping any quotes inside it.
            res = String.Format("Output \"{0}\" //Const", OutputText);
            return res;
        }
    }

    /// <summary>
    /// Приостанавливает выполнение программы на некоторое количество миллисекунд. Вместо времени можно ввести 0, чтобы отдать управление PABC.NET.
    /// </summary>
    public sealed class OperSleep : OperStmBase
    {
        /// <summary>
        /// Время для паузы в миллисекундах
        /// </summary>
        public InputNValue Length;

        /// <summary>
        /// Used only by Load, which assigns Length from the stream.
        /// </summary>
        protected internal OperSleep() { }

        public static OperStmBase Load(BinaryReader br)
        {
            OperSleep res = new OperSleep();
            res.Length = InputNValue.Load(br);
            return res;
        }

        /// <summary>
        /// par[1] is the duration text, kept as a dynamic numeric value that is evaluated at run
        /// time.
        /// </summary>
        public OperSleep(StmBlock sb, string[] par)
        {
            if (par.Length < 2)
                throw new InsufficientStmParamCount(sb.scr, 2, par);
            Length = new DInputNValue(par[1]);
        }

        /// <summary>
        /// Не проверяет корректность параметров!
        /// </summary>
        public OperSleep(InputNValue l, StmBlock bl)
        {
            this.Length = l;
            this.bl = bl;
            this.scr = bl.scr;
        }

        /// <summary>
        /// A value the optimizer has made static is converted to int and folded into
        /// OperConstSleep. For example, 250 becomes OperConstSleep(250). A negative result such as
        /// -1 throws while optimizing, with no script attached to the exception.
        /// </summary>
        public StmBase Simplify(InputNValue nl)
        {
            if (nl is SInputNValue)
            {
                int _l = StmBase.NumToInt(null, nl.res);
                if (_l < 0) throw new InvalidSleepLengthException(null, _l);
                return new OperConstSleep(_l, bl);
            }
            else if (ReferenceEquals(nl, Length)) return this;
            else return new OperSleep(nl, bl);
        }

        public override StmBase Optimize(HashSet<string> nvn, HashSet<string> svn) { return Simplify(Length.Optimize(nvn, svn)); }
        public override StmBase FinalOptimize(HashSet<string> nvn, HashSet<string> svn, HashSet<string> ovn) { return Simplify(Length.FinalOptimize(nvn, svn, ovn)); }
        public override IEnumerable<ExprParser.OptExprWrapper> GetAllExprs() => Length.GetAllExprs();

        public override void Save(BinaryWriter bw)
        {
            base.Save(bw);
            bw.Write((byte)OperCode.IO);
            bw.Write((byte)OperIO.Sleep);
            Length.Save(bw);
        }

        /// <summary>
        /// Re-checks the sign on every run, because the dynamic value can change between runs. This
        /// time the owning script is passed to the exception.
        /// </summary>
        internal void Calc(ExecutingContext ec)
        {
            int _l = StmBase.NumToInt(null, Length.res);
            if (_l < 0) throw new InvalidSleepLengthException(ec.OwnerScript, _l);
            PABCSystem.PABCSystem.Sleep(_l);
        }

        /// <summary>
        /// Length's action comes before Calc, which then reads Length.res.
        /// </summary>
        public override IEnumerable<Action<ExecutingContext>> GetCalc() => new Action<ExecutingContext>[] { Length.GetCalc(), Calc };

        public override string ToString()
        {
            string res = "";
            // The duration is shown through its own ToString and, unlike OperConstSleep, without
            // the //Const marker.
            res = String.Format("Sleep {0}", Length);
            return res;
        }
    }

}
