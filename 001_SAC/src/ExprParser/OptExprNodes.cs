/*
 * Lets expression nodes be walked as a flat, lazily built sequence of Action steps. Each node
 * first yields every action that its Positive children return from GetCalc, and in most classes
 * also those of its Negative children, then yields its own Calc last, so running the sequence in
 * order runs children's steps before their parent's.
 */
namespace ExprParser
{
  using System;
  using System.Linq;
  using System.Collections;
  using System.Collections.Generic;
  using System.Windows.Forms;
using System.Numerics;
  public partial class TypedExprBase  : IEnumerable<Action>
  {
    public IEnumerator<Action> GetEnumerator()
    {
      // Positive children come before Negative ones; with both lists empty the sequence is just
      // Calc.
      foreach (var opt in Positive.Concat(Negative))
        foreach (var act in opt.GetCalc())
          yield return act;
      // Calc is yielded after all child actions.
      yield return Calc;
    }
  }
  public partial class OptExprBase  : IEnumerable<Action>
  {
    public IEnumerator<Action> GetEnumerator()
    {
      foreach (var opt in this.Positive.Concat(this.Negative))
        foreach (var act in opt.GetCalc())
          yield return act;
      yield return Calc;
    }
  }
  public partial class OptNExprBase  : IEnumerable<Action>
  {
    public IEnumerator<Action> GetEnumerator()
    {
      foreach (var opt in this.Positive.Concat(this.Negative))
        foreach (var act in opt.GetCalc())
          yield return act;
      yield return Calc;
    }
  }
  public partial class PositiveExprBase  : IEnumerable<Action>
  {
    public IEnumerator<Action> GetEnumerator()
    {
      // Only Positive is walked here, since these classes have no Negative list to visit.
      foreach (var opt in this.Positive)
        foreach (var act in opt.GetCalc())
          yield return act;
      yield return Calc;
    }
  }
  public partial class PositiveBase  : IEnumerable<Action>
  {
    public IEnumerator<Action> GetEnumerator()
    {
      foreach (var opt in this.Positive)
        foreach (var act in opt.GetCalc())
          yield return act;
      yield return Calc;
    }
  }
}
