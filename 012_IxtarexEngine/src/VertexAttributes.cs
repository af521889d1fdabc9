/*
 * Vertex attribute slots: a position, sixteen texture coordinate sets, a normal, two colors, four
 * tangents, four binormals, skin weights and skin indices, a custom slot and an instance id.
 * Counting from Position at 0, Count lands on 32, and Unknown is pinned to 255.
 */
namespace Ixtarex.Engine
{
	public enum VertexAttributes
	{
		 Position,      
		 Texture0,      
		 Texture1,      
		 Texture2,      
		 Texture3,      
		 Texture4,      
		 Texture5,      
		 Texture6,      
		 Texture7,      
		 Texture8,      
		 Texture9,      
		 Texture10,     
		 Texture11,     
		 Texture12,     
		 Texture13,     
		 Texture14,     
		 Texture15,     
		 Normal,        
		 Color0,        
		 Color1,        
		 Tangent0,      
		 Tangent1,      
		 Tangent2,      
		 Tangent3,      
		 Binormal0,    
		 Binormal1,    
		 Binormal2,   
		 Binormal3,    
		 SkinWeights,  
		 SkinIndices,
		 Custom,
		 InstanceId,
		 Count,
		 Unknown=255
	}
}
