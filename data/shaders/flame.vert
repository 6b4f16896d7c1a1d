// The mood quad, coloured by the material's diffuse colour; its corners span the texture.
void main()
{
	gl_TexCoord[0] = vec4(sign(gl_Vertex.xy) * 0.5 + 0.5, 0.0, 1.0);
	gl_FrontColor = gl_FrontMaterial.diffuse;
	gl_Position = gl_ModelViewProjectionMatrix * gl_Vertex;
}
