stream de-kino
