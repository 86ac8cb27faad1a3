/*
 * Tracks a racer's progress along the track's checkpoint list and handles its vehicle state each
 * physics step. FixedUpdate computes the direction to the next checkpoint, advances when the racer
 * is close enough, and turns laps plus position between two checkpoints into a fractional points
 * score. Damage lowers hp unless the invulnerability window is active. Low hp or falling below y
 * -10 sets shouldExplode, and explode then breaks the vehicle apart on the following step.
 */
using UnityEngine;

public class Racer : MonoBehaviour
{
  public Track track;
  public int lastCheckpoint;
  public int nextCheckpoint = 1;
  /*overall race progress*/

  public int laps;
  public float points;
  public bool finished = false;
  /*intermediate distances*/
  public Vector3 tar;
  public Vector3 delta;
  public float dist;
  public float dx, dz;

  public float life = 1.0f;
  public float timeLimit = 30.0f;
  public bool driving = true;
  /*--*/

  public Leaderboard lb;
  public int[] supplies;
  public GameRacerData conductor;
  public float boostTime = 0.5f;
  public float boostTimer;
  public bool canBoost = true;

  public float hp = 1.0f;

  public bool iframe;
  public float iframecounter;
  public bool shouldExplode;
  public bool hasExploded;
  /// <summary>
  /// Steps lastCheckpoint and nextCheckpoint forward by one and wraps next back to 0 past the end.
  /// Reaching checkpoint 0 as the last one counts a lap. With first, state is reset so this same
  /// step lands on checkpoint 0, and the lap increment takes laps from -1 to 0.
  /// </summary>
  void advance(bool first)
  {
    print("advance " + nextCheckpoint + " / " + track.checkpoints.Length);
    if (first)
    {
      laps = -1;
      points = -1;
      life = 0.0f;

      lastCheckpoint = -1;

      nextCheckpoint = 0;
    }
    life += 1.0f;

    lastCheckpoint = nextCheckpoint;
    nextCheckpoint = nextCheckpoint + 1;
    if (nextCheckpoint >= track.checkpoints.Length)
    {
      nextCheckpoint = 0;

    }


    if (lastCheckpoint == 0)
    {
      laps += 1;

      if (!first)
      {
        life = 0.0f;
        for (int i = 0; i < supplies.Length; i++)
        {
          // Each supply count gains 3 per completed lap, capped at 5; for example 1 becomes 4 and
          // 4 becomes 5.
          supplies[i] = Mathf.Min(supplies[i] + 3, 5);
        }
      }
    }

  }
  void FixedUpdate()
  {
    tar = track.checkpoints[nextCheckpoint].transform.position;
    delta = tar - this.transform.position;
    dist = delta.magnitude;

    // Within 40 units of the target the racer advances and dx and dz keep their old values.
    // Otherwise they are the cosines between the direction to the target and the racer's right and
    // forward axes, each in -1..1.
    if (dist < 40.0f)
    {

      advance(false);

    }

    else
    {

      dx = Vector3.Dot(this.transform.right, delta) / dist;
      dz = Vector3.Dot(this.transform.forward, delta) / dist;

    }

    //update points
    Vector3 v1 = track.checkpoints[lastCheckpoint].transform.position;
    Vector3 v2 = track.checkpoints[nextCheckpoint].transform.position;
    Vector3 p = this.transform.position;
    float _d0 = (p - v1).magnitude;
    float _d1 = (p - v2).magnitude;

    // _p is 0 at the last checkpoint and 1 at the next; 10 units from last and 30 from next gives
    // 0.25.
    float _p = _d0 / (_d0 + _d1);

    // With 4 checkpoints, laps 2, last 1 and _p 0.25, points is 2 + 1.25 / 4 = 2.3125.
    points = laps + (lastCheckpoint + _p) / track.checkpoints.Length;
    // The explosion runs one step after the checks below set shouldExplode.
    if (shouldExplode)
    {
      explode();
      shouldExplode = false;
    }
    if (hp < 0.0f)
    {
      shouldExplode = true;
    }
    if (this.transform.position.y < -10.0f)
    {
      shouldExplode = true;
    }

    // iframe stays true while the counter is above zero; the counter is clamped at 0.
    iframecounter -= Time.fixedDeltaTime;
    if (iframecounter <= 0.0f)
    {
      iframecounter = 0.0f;
      iframe = false;
    }
    else
    {
      iframe = true;
    }

    if (!canBoost)
    {
      // After a boost, canBoost comes back once boostTimer exceeds boostTime.
      boostTimer += Time.fixedDeltaTime;
      if (boostTimer > boostTime)
      {
        canBoost = true;
      }
    }


  }
  public void paint()
  {
    foreach (MeshRenderer o in this.GetComponentsInChildren<MeshRenderer>())
    {

      // Parts under a gameWeaponCannon and objects named nopaint keep their own color; only the
      // first material is tinted.
      if (o.GetComponentsInParent<gameWeaponCannon>().Length == 0 && o.gameObject.name.CompareTo("nopaint") != 0)
      {
        o.materials[0].color = conductor.vehicleColor;
      }
    }
  }
  /// <summary>
  /// Returns false and adds no force while cooling down. Otherwise it adds f times v as an instant
  /// velocity change and restarts the cooldown.
  /// </summary>
  public bool boost(float f, Vector3 v)
  {
    if (!canBoost)
    {
      return false;
    }
    Rigidbody r = this.GetComponent<Rigidbody>();
    r.AddForce(f * v, ForceMode.VelocityChange);
    canBoost = false;
    boostTimer = 0.0f;
    return true;
  }
  public void damage(float f)
  {
    if (iframe)
    {
      return;
    }
    hp -= f;

  }
  public void explode()
  {
    // hasExploded makes the break-up happen only once.
    if (hasExploded)
    {
      return;
    }
    hasExploded = true;

    foreach (HingeJoint hj in this.GetComponentsInChildren<HingeJoint>())
    {
      hj.breakForce = 1.0f;
      Destroy(hj);
    }
    foreach (FixedJoint fj in this.GetComponentsInChildren<FixedJoint>())
    {

      // Fixed joints attached to the racer's own rigidbody are kept.
      if (fj.connectedBody != this.GetComponent<Rigidbody>())
      {
        fj.breakForce = 1.0f;
        Destroy(fj);
      }
    }

    foreach (Renderer r in this.GetComponentsInChildren<Renderer>())
    {

      if (r.gameObject.activeInHierarchy)
      {
        // Each active child with a collider becomes a loose piece. A new rigidbody starts with two
        // thirds of the racer's velocity, and an existing one is unfrozen and made non-kinematic.
        Collider c = r.GetComponent<Collider>();
        if (c != null)
        {
          c.enabled = true;
          Rigidbody rr = r.GetComponent<Rigidbody>();
          if (rr == null)
          {
            r.gameObject.AddComponent<Rigidbody>();
            rr = r.GetComponent<Rigidbody>();
            Rigidbody body = this.GetComponent<Rigidbody>();
            rr.velocity = body.velocity * 0.67f;
            rr.drag = 0.1f;
            rr.angularDrag = 0.01f;

          }
          else
          {
            rr.freezeRotation = false;
            rr.isKinematic = false;
          }

          c.contactOffset = 1f;

        }
      }

    }

    foreach (Rigidbody o in this.GetComponentsInChildren<Rigidbody>())
    {
      o.gameObject.layer = 10;
      if (o.gameObject == this)
      {
        continue;
      }
      // The Vehicle's body rigidbody is stopped and made kinematic, so it stays put while other
      // pieces fly off.
      if (o.gameObject.GetComponentInParent<Vehicle>().body == o)
      {//stop if part is 'base'
        o.velocity = new Vector3(0, 0, 0);
        o.angularVelocity = new Vector3(0, 0, 0);
        o.isKinematic = true;
        continue;
      }
      Vector3 fp = o.gameObject.transform.position;

      //randomize loc a bit
      float d = 1.0f;
      fp += new Vector3(Random.Range(-d, d), Random.Range(-d / 2, d / 2), Random.Range(-d, d));
      Vector3 v1 = new Vector3(Random.Range(-d, d), Random.Range(-d / 2, d / 2), Random.Range(-d, d));
      Vector3 v2 = new Vector3(Random.Range(-d, d), Random.Range(-d / 2, d / 2), Random.Range(-d, d));
      // Other pieces get a random velocity change of up to 32 on each horizontal axis and 16
      // vertically, applied at a random offset so they also spin.
      o.AddForceAtPosition(32.0f * v2, o.transform.position + v1, ForceMode.VelocityChange);
    }
  }
}
