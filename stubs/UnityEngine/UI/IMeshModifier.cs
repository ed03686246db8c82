// Stand-in for the Unity engine: a component that changes the mesh of the graphic on its object.
namespace UnityEngine.UI
{
	public interface IMeshModifier
	{
		void ModifyMesh(VertexHelper verts);
	}
}
