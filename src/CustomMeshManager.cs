/*
 * Builds or rebuilds a mesh as a triangle fan whose hub is vertex 0, with each vertex's UV taken
 * from its x and z. Both methods share the same fan indexing and recompute bounds and normals at
 * the end.
 */
using UnityEngine;

public class CustomMeshManager
{
    public static Mesh CreateMesh(Vector3[] vertices, Vector3[] normals)
    {
	    var theMesh = new Mesh();

	    theMesh.vertices = vertices;
        theMesh.normals = normals;

        {
            Vector2[] uvs = new Vector2[vertices.Length];
            for (int i = 0; i < uvs.Length; i++)
            {
                uvs[i] = new Vector2(vertices[i].x, vertices[i].z);
            }
		    theMesh.uv = uvs;

		    // A fan over n vertices has n-2 triangles. For 5 vertices the three loops fill 0,1,2,
		    // 0,2,3, 0,3,4. Fewer than two vertices makes the array length negative.
		    int[] triangles = new int[(vertices.Length - 2)*3];

            // start with 0-1-2, 
            for (int i = 0; i < triangles.Length; i += 3)
            {
                triangles[i] = 0;
            }

            int value = 1;
            for (int i = 1; i < triangles.Length; i += 3)
            {
                triangles[i] = value;
		        ++value;
            }

            value = 2;
            for (int i = 2; i < triangles.Length; i += 3)
            {
                triangles[i] = value;
		        ++value;
            }

		    theMesh.triangles = triangles;
        }

        theMesh.RecalculateBounds();
		// Normals recomputed from the triangles replace the ones passed in.
		theMesh.RecalculateNormals();
        
		return theMesh;
    }


    public static void ModifyMesh(Mesh meshToModify, Vector3[] vertices, Vector3[] normals)
    {
	    meshToModify.vertices = vertices;
        meshToModify.normals = normals;

        {
            Vector2[] uvs = new Vector2[vertices.Length];
            for (int i = 0; i < uvs.Length; i++)
            {
                // Unlike CreateMesh, each UV is scaled to unit length, so it keeps only the x-z
                // direction; a vertex at x = z = 0 gets a zero UV.
                uvs[i] = new Vector2(vertices[i].x, vertices[i].z).normalized;
            }
		    meshToModify.uv = uvs;

		    int[] triangles = new int[(vertices.Length - 2)*3];

            // start with 0-1-2, 
            for (int i = 0; i < triangles.Length; i += 3)
            {
                triangles[i] = 0;
            }

            int value = 1;
            for (int i = 1; i < triangles.Length; i += 3)
            {
                triangles[i] = value;
		        ++value;
            }

            value = 2;
            for (int i = 2; i < triangles.Length; i += 3)
            {
                triangles[i] = value;
		        ++value;
            }

		    meshToModify.triangles = triangles;
        }

        meshToModify.RecalculateBounds();
		meshToModify.RecalculateNormals();
    }
}
