namespace ScriptExecutor{
public class Script{
  /// <summary>
  /// Static: one string-keyed map of scripts shared by every Script instance.
  /// </summary>
  internal static System.Collections.Generic.Dictionary<string,Script> Loaded=new System.Collections.Generic.Dictionary<string,Script>();
  
  public void Initialize(){
  }
  
  internal void Start(){
  	// Start blocks on the following read until a line of input arrives.
  	PABCSystem.PABCSystem.Writeln("Типо запускаюсь");
  	PABCSystem.PABCSystem.Readln();
  }
  
  internal Script(string fname,	bool debug=false,int start_line=0){
    Initialize();
  }
  protected internal Script(){ Initialize(); }
}
}
