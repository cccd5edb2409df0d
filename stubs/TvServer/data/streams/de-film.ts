stream de-film
