// Blends frame A (gl_Vertex) into frame B (gl_Color.xyz) by progress; lit by light 0.
uniform float progress;
varying float light;

void main()
{
	vec4 position = vec4(mix(gl_Vertex.xyz, gl_Color.xyz, progress), 1.0);
	vec3 normal = normalize(gl_NormalMatrix * gl_Normal);
	light = 0.4 + 0.6 * max(dot(normal, normalize(gl_LightSource[0].position.xyz)), 0.0);
	gl_TexCoord[0] = gl_MultiTexCoord0;
	gl_Position = gl_ModelViewProjectionMatrix * position;
}
