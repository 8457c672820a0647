/*
 * Exports the whole document to an Alias wire file through a temporary 3dm file and an external
 * converter. RunCommand gets the output name from a save dialog or from the command line. Before
 * writing, it replaces every non-deformable polysurface with a deformable copy and adds each SubD
 * as a NURBS Brep. It writes the whole document to the temporary file, deletes the added Breps,
 * and runs the converter through ProcessHelper.RunDS. It deletes the temporary file whether the
 * conversion succeeds or fails.
 */
using System;
using System.IO;
using System.Collections.Generic;
using Rhino.Commands;
using Rhino.DocObjects;
using Rhino.FileIO;
using Rhino.Geometry;
using Rhino.Input.Custom;
using Rhino.UI;
using Rhino.Input;
using Rhino;
using Rhino.PlugIns;

namespace ExportAlias
{
    public class DS_ExportAsWire : Rhino.Commands.Command
    {
        /// <summary>
        /// Assigned in the constructor, so Instance returns the command object most recently
        /// constructed.
        /// </summary>
        private static DS_ExportAsWire _instance;
        public DS_ExportAsWire()
        {
            _instance = this;
        }

        ///<summary>The only instance of the DS_ExportAsWire command.</summary>
        public static DS_ExportAsWire Instance
        {
            get { return _instance; }
        }

        public override string EnglishName
        {
            get { return "DS_ExportAsWire"; }
        }

        protected override Rhino.Commands.Result RunCommand(Rhino.RhinoDoc doc, Rhino.Commands.RunMode mode)        {
            RhinoApp.WriteLine("The {0} command will export selected objects to an Alias wire file.", EnglishName);
            
            string filename = null;

            // If the mode is neither exactly Interactive nor flagged Scripted, filename stays null
            // and the converter gets an empty output argument.
            if(mode == RunMode.Interactive)
            {
                Rhino.UI.SaveFileDialog fd = new Rhino.UI.SaveFileDialog();
                fd.Filter = "Alias Wire Files | *.wire";
                fd.DefaultExt = ".wire";
                if(!fd.ShowSaveDialog())
                {
                    return Rhino.Commands.Result.Cancel;
                }
                filename = fd.FileName;
            }
            else if(mode.HasFlag(RunMode.Scripted))
            {
                // Any non-success result from the prompt, such as a cancel, is returned as the
                // command's result.
                Rhino.Commands.Result rc = RhinoGet.GetString("Alias File name", false, ref filename);
                if (rc != Rhino.Commands.Result.Success)
                    return rc;
            }

            // Polysurfaces that are not deformable are made deformable before export
            ObjectEnumeratorSettings oes = new ObjectEnumeratorSettings();
            oes.ObjectTypeFilter = ObjectType.Brep;
            // No selection filter is set, so every Brep in the document is checked, and deformable
            // replacements stay in the document after the export.
            foreach (RhinoObject o in doc.Objects.GetObjectList(oes))
            {
                Brep b = o.Geometry as Brep;
                if(!b.IsDeformable && !b.IsSurface)
                {
                    Brep new_b = o.DuplicateGeometry() as Brep;
                    new_b.MakeDeformable();
                    ObjRef objRef = new ObjRef(o);
                    doc.Objects.Replace(objRef, new_b);
                }
            }

            ObjectEnumeratorSettings osSubDs = new ObjectEnumeratorSettings();
            osSubDs.ObjectTypeFilter = ObjectType.SubD;

            List<Guid> addedObjIds = new List<Guid>();

            // Assume that SubD surfaces are to be exported as NURBS surface
            foreach (RhinoObject o in doc.Objects.GetObjectList(osSubDs))
            {
                SubD s = o.Geometry as SubD;
                SubDToBrepOptions sub_opts = SubDToBrepOptions.DefaultUnpacked;
                sub_opts.PackFaces = true;
                sub_opts.ExtraordinaryVertexProcess = SubDToBrepOptions.ExtraordinaryVertexProcessOption.DisallowStar;
                addedObjIds.Add(doc.Objects.Add(s.ToBrep(sub_opts)));
            }
            // create a temporary file for converting to Alias wire
            string filePath = Path.GetTempPath() + "rhtoal.3dm";


            FileWriteOptions opts = new FileWriteOptions();
            // Without a selected-only option the whole document is written, so the added Breps are
            // included without being selected.
            opts.SuppressDialogBoxes = true;
            
            //save the whole file and delete it when finished
            bool written = doc.WriteFile(filePath, opts);
            // The temporary Breps are deleted whether or not the file was written.
            for (int delcount = 0; delcount < addedObjIds.Count; delcount++)
                doc.Objects.Delete(addedObjIds[delcount], true);
            // The added Breps are gone by this point, so a write failure leaves the document as it
            // was apart from the deformable replacements.
            if (!written)
            {
                RhinoApp.WriteLine("Cannot write temp file");
                return Rhino.Commands.Result.Failure;
            }

            //run the conversion to wire
            string name = "ExportAlias";
            // Finds the converter in the plug-in's folder by swapping the ExportAlias.rhp file
            // name for 3DMToAl.exe.
            string exes = PlugIn.PathFromName(name).Replace(name + ".rhp", "3DMToAl.exe");
            // Quotes around each path keep spaces intact, and any quote in the output name is
            // removed so it cannot split the argument.
            string args = "\"" + filePath + "\" \"" + (filename ?? "").Replace("\"", "") + "\"";
            RhinoApp.WriteLine("Please wait. Converting to Alias entities.... ");
            // RunDS blocks until the converter exits; only an exit code of 0 counts as a saved
            // file.
            int ret = ProcessHelper.RunDS(exes, args);
            if(ret == 0)
            {
                RhinoApp.WriteLine("Saved as {0}", filename);
                File.Delete(filePath);
                return Rhino.Commands.Result.Success;
            }
            File.Delete(filePath);
            Dialogs.ShowMessage("Unknown Error\nPlease contact support", "Contoso Design", ShowMessageButton.OK, ShowMessageIcon.Warning);
            return Rhino.Commands.Result.Failure;
        }
    }
}
