/*
 * Gives each expression node class an enumeration of Action steps: every action that inhgc()
 * yields is passed through unchanged and in order, and the node's own Calc is appended as the
 * final step. The iterator is lazy, so inhgc() is not called until enumeration begins.
 */
namespace ExprParser_implementation______
{
  using System;
  using System.Collections;
  using System.Collections.Generic;
  using System.Windows.Forms;
using System.Numerics;
  public partial class ExprBase  : IEnumerable<Action>
  {
    public IEnumerator<Action> GetEnumerator()
    {
      // If inhgc() yields nothing, the whole sequence is just Calc.
      foreach (var act in this.inhgc())
        yield return act;
      // Calc always comes last, after every step that inhgc() supplies.
      yield return Calc;
    }
  }
  public partial class OptExprBase  : IEnumerable<Action>
  {
    public IEnumerator<Action> GetEnumerator()
    {
      foreach (var act in this.inhgc())
        yield return act;
      yield return Calc;
    }
  }
  public partial class OptNExprBase  : IEnumerable<Action>
  {
    public IEnumerator<Action> GetEnumerator()
    {
      foreach (var act in this.inhgc())
        yield return act;
      yield return Calc;
    }
  }
  public partial class SubExprBase  : IEnumerable<Action>
  {
    public IEnumerator<Action> GetEnumerator()
    {
      foreach (var act in this.inhgc())
        yield return act;
      yield return Calc;
    }
  }
  public partial class ChainExprBase  : IEnumerable<Action>
  {
    public IEnumerator<Action> GetEnumerator()
    {
      foreach (var act in this.inhgc())
        yield return act;
      yield return Calc;
    }
  }
  public partial class StreamExprBase  : IEnumerable<Action>
  {
    public IEnumerator<Action> GetEnumerator()
    {
      foreach (var act in this.inhgc())
        yield return act;
      yield return Calc;
    }
  }
}
