/*
 * Enumerates, in statement order, the block references from those statements in stms that
 * implement StmParser.IFileRefStm, while other statements add nothing.
 */
namespace StmParser_implementation______
{
  using System.Collections;
  using System.Collections.Generic;
  using System.Windows.Forms;
  using System.Numerics;
  using StmParser;
  public partial class StmOuterBlock  : IEnumerable<StmParser.StmBlockRef>
  {
    public IEnumerator<StmParser.StmBlockRef> GetEnumerator()
    {
      foreach (var s in this.stms)
        if (s is StmParser.IFileRefStm fr)
        {
          var frs=fr.GetRefs();
          foreach (var frb in frs)
            yield return frb;
        }
    }
  }
}
