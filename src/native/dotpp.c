/* NGraphviz's native half: the heap and layouts that Module reads, and calls into Graphviz. */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <graphviz/gvc.h>
#include <graphviz/pathplan.h>

/* libpathplan's own, which Debian ships without a header. */
vconfig_t *Pobsopen(Ppoly_t **obs, int n_obs);

/* Layouts read by Module.cs, with 8-byte pointers; a dot_pos is a pointf. */
typedef struct dot_string {
    char *chars;
} dot_string;

typedef struct dot_size {
    int width, height;
} dot_size;

typedef struct dot_vertex {
    dot_string name;
    pointf pos;
} dot_vertex;

/* A vector: a reserved slot, then first, last and end. */
typedef struct dot_edge {
    void *reserved;
    pointf *first, *last, *end;
} dot_edge;

/* A list node's two links; its value follows them. */
typedef struct dot_node {
    struct dot_node *next, *prev;
} dot_node;

/* A list: a reserved slot, the head node (linked to itself when empty) and the size. */
typedef struct dot_list {
    void *reserved;
    dot_node *head;
    size_t size;
} dot_list;

typedef struct Pbarrier_t {
    Pedge_t *edges;
    int count;
} Pbarrier_t;

void *new(unsigned int size)
{
    return malloc(size);
}

void delete(void *memory)
{
    free(memory);
}

void *Allocate(unsigned int size)
{
    return malloc(size);
}

void ReleaseMemory(void *memory)
{
    free(memory);
}

void DestroyString(dot_string *text)
{
    free(text->chars);
    text->chars = NULL;
}

char *GetStringChars(dot_string *text)
{
    return text->chars;
}

/* Pathplan takes its polygons as an array of pointers. */
static Ppoly_t **PolygonPointers(Ppoly_t *polygons, int count)
{
    Ppoly_t **pointers = malloc((count + 1) * sizeof(Ppoly_t *));
    int i;

    for (i = 0; i < count; i++)
        pointers[i] = &polygons[i];
    return pointers;
}

/* Pobsopen needs each polygon clockwise (negative signed area, y up), or Pobspath never ends: a
 * polygon given the other way is turned round in place. */
vconfig_t *Pobsopen2(Ppoly_t *polygons, int count)
{
    Ppoly_t **pointers = PolygonPointers(polygons, count);
    vconfig_t *config;
    int i, j;

    for (i = 0; i < count; i++) {
        Ppoint_t *ps = polygons[i].ps, swap;
        int n = polygons[i].pn;
        double area = 0;

        for (j = 0; j < n; j++)
            area += ps[j].x * ps[(j + 1) % n].y - ps[(j + 1) % n].x * ps[j].y;
        for (j = 0; area > 0 && j < n / 2; j++) {
            swap = ps[j];
            ps[j] = ps[n - 1 - j];
            ps[n - 1 - j] = swap;
        }
    }
    config = Pobsopen(pointers, count);
    free(pointers);
    return config;
}

Pbarrier_t *Ppolybarriers2(Ppoly_t *polygons, int count)
{
    Pbarrier_t *barriers = calloc(1, sizeof(Pbarrier_t));
    Ppoly_t **pointers = PolygonPointers(polygons, count);

    Ppolybarriers(pointers, count, &barriers->edges, &barriers->count);
    free(pointers);
    return barriers;
}

/* Renders the DOT file input to output in format with dot, as dot -T does. */
int dotnet_dot(const char *input, const char *output, const char *format)
{
    FILE *file = fopen(input, "r");
    GVC_t *context;
    Agraph_t *graph;
    int result = 1;

    if (!file)
        return 1;
    context = gvContext();
    graph = agread(file, NULL);
    fclose(file);
    if (graph) {
        result = gvLayout(context, graph, "dot");
        if (result == 0) {
            result = gvRenderFilename(context, graph, format, output);
            gvFreeLayout(context, graph);
        }
        agclose(graph);
    }
    gvFreeContext(context);
    return result;
}

/* Appends a node with a zeroed value of size bytes before the list's head; returns the value. */
static void *Append(dot_list *list, size_t size)
{
    dot_node *node = calloc(1, sizeof(dot_node) + size);

    node->next = list->head;
    node->prev = list->head->prev;
    node->prev->next = node;
    list->head->prev = node;
    list->size++;
    return node + 1;
}

/* Lays out the DOT text with dot and reads back its size, nodes and edges; all empty where it
 * does not parse. */
void ReadLayout(const char *text, dot_size *size, dot_list *vertices, dot_list *edges)
{
    GVC_t *context = gvContext();
    Agraph_t *graph = agmemread(text);
    Agnode_t *node;
    Agedge_t *edge;

    if (graph && gvLayout(context, graph, "dot") == 0) {
        size->width = (int)(GD_bb(graph).UR.x - GD_bb(graph).LL.x);
        size->height = (int)(GD_bb(graph).UR.y - GD_bb(graph).LL.y);
        for (node = agfstnode(graph); node; node = agnxtnode(graph, node)) {
            dot_vertex *vertex = Append(vertices, sizeof(dot_vertex));

            vertex->name.chars = strdup(agnameof(node));
            vertex->pos = ND_coord(node);
            for (edge = agfstout(graph, node); edge; edge = agnxtout(graph, edge)) {
                dot_edge *positions = Append(edges, sizeof(dot_edge));
                bezier *curve;

                if (!ED_spl(edge))
                    continue;
                curve = &ED_spl(edge)->list[0];
                positions->first = malloc(curve->size * sizeof(pointf));
                memcpy(positions->first, curve->list, curve->size * sizeof(pointf));
                positions->last = positions->end = positions->first + curve->size;
            }
        }
        gvFreeLayout(context, graph);
    }
    if (graph)
        agclose(graph);
    gvFreeContext(context);
}
