uniform sampler2D knight;
varying float light;

void main()
{
	vec4 colour = texture2D(knight, gl_TexCoord[0].st);
	gl_FragColor = vec4(colour.rgb * light, colour.a);
}
