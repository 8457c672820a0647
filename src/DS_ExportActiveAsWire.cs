/*
 * Exports the currently selected objects to an Alias wire file by writing them to a temporary 3dm
 * file and running an external converter on it. RunCommand first refuses to continue when nothing
 * is selected, then gets the output name from a save dialog or from the command line. It then
 * replaces non-deformable polysurfaces in the selection with deformable copies and adds selected
 * SubDs as new NURBS Breps, which it selects. After writing the selection to the temporary file,
 * it deletes those added Breps. Finally it hands both paths to the converter through
 * ProcessHelper.RunDS and deletes the temporary file.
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
    public class DS_ExportActiveAsWire : Rhino.Commands.Command
    {
        /// <summary>
        /// Set by the constructor, so Instance returns the command object most recently
        /// constructed.
        /// </summary>
        private static DS_ExportActiveAsWire _instance;
        public DS_ExportActiveAsWire()
        {
            _instance = this;
        }

        ///<summary>The only instance of the DS_ExportActiveAsWire command.</summary>
        public static DS_ExportActiveAsWire Instance
        {
            get { return _instance; }
        }

        public override string EnglishName
        {
            get { return "DS_ExportActiveAsWire"; }
        }

        protected override Rhino.Commands.Result RunCommand(Rhino.RhinoDoc doc, Rhino.Commands.RunMode mode)
        {
            RhinoApp.WriteLine("The {0} command will export selected objects to an Alias wire file.", EnglishName);

            // Lights and grips are left out, so only ordinary selected geometry counts toward the
            // check below.
            IEnumerable<RhinoObject> objs = doc.Objects.GetSelectedObjects(false, false);
            var count = 0;

            // Only needs to know whether at least one non-null object exists, so the loop stops at
            // the first one and count ends as 0 or 1.
            foreach (RhinoObject rhObj in objs)
            {
                if (rhObj != null)
                {
                    count++;
                    break;
                }
            }

            if (count == 0)
            {
                RhinoApp.WriteLine("No objects selected! Please select objects before saving\n");
                Dialogs.ShowMessage("Nothing to Save!\n Please select objects to save", "Contoso Design", ShowMessageButton.OK, ShowMessageIcon.Warning);
                return Rhino.Commands.Result.Cancel;
            }

            string filename = null;

            // The exact Interactive mode shows a dialog, and a mode carrying the Scripted flag
            // reads the name from the command line; in any other mode filename stays null and the
            // converter receives an empty output path.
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
                // A cancelled or failed prompt returns its own result unchanged, so a script sees
                // the reason the command stopped.
                Rhino.Commands.Result rc = RhinoGet.GetString("Alias File name", false, ref filename);
                if (rc != Rhino.Commands.Result.Success)
                    return rc;
            }

            // Polysurfaces that are not deformable are made deformable before export
            ObjectEnumeratorSettings oes = new ObjectEnumeratorSettings();
            oes.ObjectTypeFilter = ObjectType.Brep;
            oes.SelectedObjectsFilter = true;
            // The replacement is made in the document itself and is not reverted after export, so
            // these polysurfaces stay deformable afterwards.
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
            osSubDs.SelectedObjectsFilter = true;

            List<Guid> addedObjIds = new List<Guid>();

            // Assume that SubD surfaces are to be exported as NURBS surface
            foreach (RhinoObject o in doc.Objects.GetObjectList(osSubDs))
            {
                SubD s = o.Geometry as SubD;
                // Faces are packed and star points at extraordinary vertices are disallowed when
                // each SubD is converted to a Brep.
                SubDToBrepOptions sub_opts = SubDToBrepOptions.DefaultUnpacked;
                sub_opts.PackFaces = true;
                sub_opts.ExtraordinaryVertexProcess = SubDToBrepOptions.ExtraordinaryVertexProcessOption.DisallowStar;
                // Each new Brep's id is recorded so it can be selected now and deleted after the
                // temporary file is written.
                addedObjIds.Add(doc.Objects.Add(s.ToBrep(sub_opts)));
            }
            // Selecting the added Breps is what lets the selected-only write below include them.
            doc.Objects.Select(addedObjIds);

            // create a temporary file for converting to Alias wire
            string filePath = Path.GetTempPath() + "rhtoal.3dm";


            FileWriteOptions opts = new FileWriteOptions();
            opts.SuppressDialogBoxes = true;
            // Only selected objects reach the temporary file, including the converted SubD Breps
            // selected above.
            opts.WriteSelectedObjectsOnly = true;
            
            //save the selected objects and delete the file when finished
            bool written = doc.WriteFile(filePath, opts);
            // The temporary Breps are deleted whether or not the file was written.
            for (int delcount = 0; delcount < addedObjIds.Count; delcount++)
                doc.Objects.Delete(addedObjIds[delcount], true);
            // The temporary Breps were already removed above, so a failed write leaves no extra
            // objects behind.
            if (!written)
            {
                RhinoApp.WriteLine("Cannot write temp file");
                return Rhino.Commands.Result.Failure;
            }

            //run the conversion to wire
            string name = "ExportAlias";
            // The converter is expected next to the plug-in file, e.g. a folder path ending in
            // ExportAlias.rhp becomes the same folder ending in 3DMToAl.exe.
            string exes = PlugIn.PathFromName(name).Replace(name + ".rhp", "3DMToAl.exe");
            // Both paths are quoted, and quotes are stripped from the output name so it stays one
            // argument, e.g. temp path T and name D:\a.wire give "T" "D:\a.wire".
            string args = "\"" + filePath + "\" \"" + (filename ?? "").Replace("\"", "") + "\"";
            RhinoApp.WriteLine("Please wait. Converting to Alias entities.... ");
            int ret = ProcessHelper.RunDS(exes, args);
            // An exit code of 0 is the only success; -1 from RunDS, for a missing path or a start
            // error, also lands in the failure branch.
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
