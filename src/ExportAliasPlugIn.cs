using Rhino;
using Rhino.Commands;
using Rhino.Geometry;
using Rhino.Input;
using Rhino.Input.Custom;
using Rhino.PlugIns;

namespace ExportAlias
{
  ///<summary>
  /// <para>Every RhinoCommon .rhp assembly must have one and only one PlugIn-derived
  /// class.</para>
  ///</summary>
  public class ExportAliasPlugIn : Rhino.PlugIns.PlugIn
  {
    /// <summary>
    /// Rhino creates this class when it loads the plug-in; Instance is set here.
    /// </summary>
    public ExportAliasPlugIn()
    {
      Instance = this;
    }

    ///<summary>Gets the only instance of the ExportAliasPlugIn plug-in.</summary>
    public static ExportAliasPlugIn Instance { get; private set; }
  }
}
