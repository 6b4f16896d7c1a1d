uniform float time;
uniform sampler2D flame;
uniform sampler2D noise;

void main()
{
	vec2 st = gl_TexCoord[0].st;
	float shift = texture2D(noise, st + vec2(0.0, time * 0.05)).r;
	vec4 colour = texture2D(flame, st + vec2(shift * 0.1, 0.0));
	if (length(st - vec2(0.5)) > 0.5)
		discard;
	gl_FragColor = vec4(gl_Color.rgb * colour.rgb, 1.0);
}
