/*
 * On Start, builds _count enemies at random points around the spawner, each from a randomly chosen
 * definition. Every object is assembled in code with a sprite, a gravity-free physics body, a
 * collider and an EnemyController. A count of zero or less spawns nothing.
 */
using UnityEngine;

public class SimpleEnemySpawner : MonoBehaviour
{
    [SerializeField] private EnemyDefinition_SO[] _enemies;
    [SerializeField] private int _count = 5;
    [SerializeField] private float _spawnRadius = 8f;

    private void Start()
    {
        SpawnEnemies();
    }

    public void SpawnEnemies()
    {
        if (_enemies == null || _enemies.Length == 0)
        {
            return;
        }

        for (int i = 0; i < _count; i++)
        {
            // Random.Range with ints excludes its upper bound, so the index always falls inside
            // the array.
            EnemyDefinition_SO def = _enemies[Random.Range(0, _enemies.Length)];
            // Picks a point within _spawnRadius of the spawner's XY position; assigning the
            // Vector2 to a position sets z to 0.
            Vector2 pos = (Vector2)transform.position + UnityEngine.Random.insideUnitCircle * _spawnRadius;

            GameObject go = new GameObject($"Enemy_{def.EnemyName}_{i}");
            go.transform.position = pos;

            SpriteRenderer sr = go.AddComponent<SpriteRenderer>();
            sr.sprite = def.Sprite;
            sr.sortingOrder = 10;

            Rigidbody2D rb = go.AddComponent<Rigidbody2D>();
            // Zero gravity keeps the body from falling, and the frozen rotation stops collisions
            // from spinning it.
            rb.gravityScale = 0f;
            rb.freezeRotation = true;

            CircleCollider2D col = go.AddComponent<CircleCollider2D>();
            col.radius = 0.4f;

            EnemyController ec = go.AddComponent<EnemyController>();
            ec.Init(def);
        }
    }
}
