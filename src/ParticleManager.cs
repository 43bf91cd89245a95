/*
 * Steps through a list of particle prefabs. It spawns the selected one at the Position marker on
 * Start and each time Pre or Next moves the index. Both stop at the list ends. Every spawned copy
 * is destroyed after 4 seconds.
 */
using UnityEngine;

public class ParticleManager : MonoBehaviour {

    public GameObject[] Particles;
    public GameObject Position;
    int Index = 0;
    // Use this for initialization
    void Start() {
        PlayParticle(Index);
    }

    // Update is called once per frame
    void Update() {

    }

    public void Pre()
    {
        if (Index > 0)
        {
            Index--;
            PlayParticle(Index);
        }
    }
    public void Next()
    {
        if (Index < Particles.Length-1)
        {
            Index++;
            PlayParticle(Index);
        }
    }

	private void PlayParticle(int num)
	{
		// Prefabs at indices 3, 7 and 8 spawn 3 units above the marker; all others spawn exactly
		// at it.
		if (num == 3 || num == 7 || num == 8)
		{
			GameObject particle = Instantiate(Particles[num], new Vector3(Position.transform.position.x, Position.transform.position.y + 3,
			Position.transform.position.z), Particles[num].transform.rotation) as GameObject;

			Destroy(particle, 4);

		}
		else
		{


			GameObject particle = Instantiate(Particles[num], Position.transform.position, Particles[num].transform.rotation) as GameObject;

			Destroy(particle, 4);
		}
		Debug.Log("PlayParticle");
	}

}
