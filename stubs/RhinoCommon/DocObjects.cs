// Stand-in for RhinoCommon's model objects and file options (Rhino, a CAD system, is not on these
// machines): a table of objects in the order added, each with its geometry and selection.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Rhino.Geometry;

namespace Rhino.DocObjects
{
    [Flags]
    public enum ObjectType
    {
        Brep = 1,
        SubD = 2
    }

    public class ObjectEnumeratorSettings
    {
        public ObjectType ObjectTypeFilter { get; set; }
        public bool SelectedObjectsFilter { get; set; }
    }

    public class RhinoObject
    {
        internal bool Selected;

        internal RhinoObject(GeometryBase geometry)
        {
            Geometry = geometry;
        }

        internal Guid Id { get; } = Guid.NewGuid();

        public GeometryBase Geometry { get; internal set; }

        internal ObjectType ObjectType
        {
            get { return Geometry is SubD ? ObjectType.SubD : ObjectType.Brep; }
        }

        public GeometryBase DuplicateGeometry()
        {
            return Geometry.Duplicate();
        }

        /// <summary>The object's line in the model file.</summary>
        public override string ToString()
        {
            return Geometry + (Selected ? " selected" : "");
        }
    }

    public class ObjRef
    {
        internal readonly RhinoObject Object;

        public ObjRef(RhinoObject rhinoObject)
        {
            Object = rhinoObject;
        }
    }

    public class ObjectTable : IEnumerable<RhinoObject>
    {
        readonly List<RhinoObject> objects = new List<RhinoObject>();

        /// <summary>Adds a new, unselected object.</summary>
        public Guid Add(GeometryBase geometry)
        {
            RhinoObject rhinoObject = new RhinoObject(geometry);
            objects.Add(rhinoObject);
            return rhinoObject.Id;
        }

        public void Select(IEnumerable<Guid> objectIds)
        {
            foreach (RhinoObject rhinoObject in objects.Where(o => objectIds.Contains(o.Id)))
                rhinoObject.Selected = true;
        }

        /// <summary>Swaps the object's geometry; its id and selection stay.</summary>
        public void Replace(ObjRef objref, Brep brep)
        {
            objref.Object.Geometry = brep;
        }

        public void Delete(Guid objectId, bool quiet)
        {
            objects.RemoveAll(o => o.Id == objectId);
        }

        public IEnumerable<RhinoObject> GetSelectedObjects(bool includeLights, bool includeGrips)
        {
            return objects.Where(o => o.Selected).ToList();
        }

        /// <summary>A copy of the list, so the caller may add to the table while it reads.</summary>
        public IEnumerable<RhinoObject> GetObjectList(ObjectEnumeratorSettings settings)
        {
            return objects.Where(o => (o.ObjectType & settings.ObjectTypeFilter) != 0 && (o.Selected || !settings.SelectedObjectsFilter)).ToList();
        }

        public IEnumerator<RhinoObject> GetEnumerator()
        {
            return objects.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}

namespace Rhino.FileIO
{
    public class FileWriteOptions
    {
        public bool SuppressDialogBoxes { get; set; }
        public bool WriteSelectedObjectsOnly { get; set; }
    }
}
