// Stand-in for ThreeCS / PNextThreeLoader: the types the project names in these namespaces, and the namespaces it
// imports that supply it nothing (a namespace exists only with a type in it).
namespace ThreeCS.Math
{
    using WELSAVEL.R2S.Core.DataTransfer;

    public class Vector3
    {
        public double X { get; set; }

        public double Y { get; set; }

        public double Z { get; set; }

        public Vector3D ToVector3D() => new() { X = X, Y = Y, Z = Z };
    }

    public class Matrix4
    {
    }

    /// <summary>
    /// Only XYZ is defined in this stub, while three.js takes six Euler orders: XYZ, YXZ, ZXY, ZYX,
    /// YZX and XZY.
    /// </summary>
    public enum RotationOrder
    {
        XYZ,
    }
}

namespace ThreeCS.Core
{
    public class Plane
    {
    }
}

namespace ThreeCS.Cameras { internal static class Namespace { } }
namespace ThreeCS.Drawables { internal static class Namespace { } }
namespace ThreeCS.Extensions { internal static class Namespace { } }
namespace ThreeCS.Extras { internal static class Namespace { } }
namespace ThreeCS.Extras.Geometries { internal static class Namespace { } }
namespace ThreeCS.Geometries { internal static class Namespace { } }
namespace ThreeCS.Geometries.Primitives { internal static class Namespace { } }
namespace ThreeCS.Infrastructure { internal static class Namespace { } }
namespace ThreeCS.Lights { internal static class Namespace { } }
namespace ThreeCS.Materials { internal static class Namespace { } }
namespace ThreeCS.MathD { internal static class Namespace { } }
namespace ThreeCS.Maths { internal static class Namespace { } }
namespace ThreeCS.Objects { internal static class Namespace { } }
namespace ThreeCS.Objects.Points { internal static class Namespace { } }
namespace ThreeCS.Scenes { internal static class Namespace { } }
namespace ThreeCS.Setters { internal static class Namespace { } }
namespace PNextThreeLoader.Objects { internal static class Namespace { } }
