/*
 * Plays the AudioSource and emits ParticleCount particles from the ParticleSystem whenever any
 * collider enters this object's trigger; both components are fetched from this GameObject in
 * Awake.
 */
using UnityEngine;

public class EmitOnCollision : MonoBehaviour
{
    private AudioSource _sfx;
    private ParticleSystem _splash;

    public int ParticleCount = 10;

	void Awake ()
	{
	    _sfx = GetComponent<AudioSource>();
	    _splash = GetComponent<ParticleSystem>();
	}

	void OnTriggerEnter (Collider other)
	{
		CauseSplash();

	}

	void CauseSplash ()
	{
	    _sfx.Play();
        _splash.Emit(ParticleCount);
	}

	void Update ()
	{
	}
}
