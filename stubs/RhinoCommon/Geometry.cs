// Stand-in for RhinoCommon's geometry (Rhino, a CAD system, is not on these machines): a Brep or a
// SubD is only its number of faces, and a Brep whether it is deformable.
namespace Rhino.Geometry
{
    public abstract class GeometryBase
    {
        internal int Faces;

        internal GeometryBase Duplicate()
        {
            return (GeometryBase)MemberwiseClone();
        }
    }

    public class Brep : GeometryBase
    {
        internal Brep(int faces, bool deformable)
        {
            Faces = faces;
            IsDeformable = deformable;
        }

        public bool IsDeformable { get; private set; }

        public bool IsSurface
        {
            get { return Faces == 1; }
        }

        public void MakeDeformable()
        {
            IsDeformable = true;
        }

        public override string ToString()
        {
            return "Brep " + Faces + (IsDeformable ? " deformable" : " rigid");
        }
    }

    public class SubD : GeometryBase
    {
        internal SubD(int faces)
        {
            Faces = faces;
        }

        /// <summary>A deformable Brep with the SubD's faces.</summary>
        public Brep ToBrep(SubDToBrepOptions options)
        {
            return new Brep(Faces, true);
        }

        public override string ToString()
        {
            return "SubD " + Faces;
        }
    }

    public class SubDToBrepOptions
    {
        public enum ExtraordinaryVertexProcessOption
        {
            DisallowStar
        }

        public static SubDToBrepOptions DefaultUnpacked
        {
            get { return new SubDToBrepOptions(); }
        }

        public bool PackFaces { get; set; }

        public ExtraordinaryVertexProcessOption ExtraordinaryVertexProcess { get; set; }
    }
}
